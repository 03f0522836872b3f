/* Stand-in for the phone's coredll.dll (Windows CE): the calls the programs make of it, each
   printing what the phone would do: LEDs and vibrator, speaker, display, hotkeys. */
#include <stdio.h>
#include <stdint.h>
#include <string.h>
#include <unistd.h>

typedef struct { int LedNum, OffOnBlink, TotalCycleTime, OnTime, OffTime, MetaCycleOn, MetaCycleOff; } NLED_SETTINGS_INFO;

static uint32_t volume = 0xFFFFFFFF;

static void say(const char *line)
{
	printf("%s\n", line);
	fflush(stdout);
}

/* nID 2 sets an LED: 0 off, 1 on, 2 blink. */
int NLedSetDevice(short nID, NLED_SETTINGS_INFO *info)
{
	static const char *states[] = { "off", "on", "blink" };
	char line[64];
	if (nID != 2 || info->OffOnBlink < 0 || info->OffOnBlink > 2)
		return 0;
	snprintf(line, sizeof line, "LED %d %s", info->LedNum, states[info->OffOnBlink]);
	say(line);
	return 1;
}

int WaitForSingleObject(void *handle, int milliseconds)
{
	usleep(milliseconds * 1000);
	return 0x102; /* WAIT_TIMEOUT: nothing signals the handle */
}

/* The tray has no image lists: the handle names the icon by its index. */
void *ImageList_GetIcon(void *himl, int i, unsigned flags)
{
	return himl ? (void *)(intptr_t)(i + 1) : 0;
}

int RegisterHotKey(void *hWnd, int id, int modifiers, int key)
{
	printf("hotkey %d registered\n", id);
	fflush(stdout);
	return 1;
}

int UnregisterHotKey(void *hWnd, int id)
{
	printf("hotkey %d unregistered\n", id);
	fflush(stdout);
	return 1;
}

int waveOutSetVolume(void *hwo, uint32_t dwVolume)
{
	volume = dwVolume;
	return 0;
}

static uint32_t le32(const unsigned char *b) { return b[0] | b[1] << 8 | b[2] << 16 | (uint32_t)b[3] << 24; }

/* Plays a WAVE file by name (UTF-16, as on the phone): reads its header and prints what it plays. */
int PlaySound(const uint16_t *name, void *hmod, int flags)
{
	char path[1024];
	unsigned char head[12], chunk[8], fmt[16];
	int n = 0, channels = 0, bits = 0;
	uint32_t rate = 0, bytes = 0, size;
	FILE *f;
	while (name[n] && n < (int)sizeof path - 1) {
		path[n] = (char)name[n];
		if (path[n] == '\\')
			path[n] = '/';
		n++;
	}
	path[n] = 0;
	f = fopen(path, "rb");
	if (!f || fread(head, 1, 12, f) != 12 || memcmp(head, "RIFF", 4) || memcmp(head + 8, "WAVE", 4)) {
		printf("speaker: %s is not a WAVE file\n", path);
		fflush(stdout);
		if (f)
			fclose(f);
		return 0;
	}
	while (fread(chunk, 1, 8, f) == 8) {
		size = le32(chunk + 4);
		if (!memcmp(chunk, "fmt ", 4) && size >= 16 && fread(fmt, 1, 16, f) == 16) {
			channels = fmt[2] | fmt[3] << 8;
			rate = le32(fmt + 4);
			bytes = le32(fmt + 8);
			bits = fmt[14] | fmt[15] << 8;
			size -= 16;
		} else if (!memcmp(chunk, "data", 4)) {
			printf("speaker plays %s: %u Hz, %d bit, %d channel(s), %.1f s at volume %08X\n",
				path, rate, bits, channels, bytes ? (double)size / bytes : 0.0, volume);
			fflush(stdout);
			fclose(f);
			return 1;
		}
		fseek(f, size + (size & 1), SEEK_CUR);
	}
	printf("speaker: %s holds no sound\n", path);
	fflush(stdout);
	fclose(f);
	return 0;
}

/* The display's backlight is BKL1:, D0 on and D4 off. */
int SetDevicePower(const uint16_t *device, int flags, int state)
{
	say(state == 4 ? "display off" : "display on");
	return 0;
}
