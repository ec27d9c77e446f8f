/*
 * Stand-in for user32.dll's SetForegroundWindow, which does not exist on Linux. Mono loads it
 * as libuser32.so from the folder of ProcessJuggler.exe. It raises no window: it succeeds for
 * a window handle and fails for a null one, as the real call does for no window.
 */
int SetForegroundWindow(void *window)
{
	return window != 0;
}
