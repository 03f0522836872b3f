/* Stand-in for the phone's Aygshell.dll: ExitWindowsEx prints what the phone would do. */
#include <stdio.h>

int ExitWindowsEx(unsigned flags, int reserved)
{
	printf("%s\n", flags == 8 ? "power off" : flags == 2 ? "reboot" : "exit windows");
	fflush(stdout);
	return 1;
}
