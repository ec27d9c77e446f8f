/*
 * Stand-in for user32.dll's SetForegroundWindow and DestroyIcon, which do not exist on Linux.
 * Mono loads it as libuser32.so from the folder of ProcessJuggler.exe. SetForegroundWindow
 * raises no window: it succeeds for a window handle and fails for a null one, as the real call
 * does for no window. Under Mono an icon handle is a libgdiplus bitmap, so DestroyIcon frees it
 * with libgdiplus.
 */
int GdipDisposeImage(void *image);

int SetForegroundWindow(void *window)
{
	return window != 0;
}

int DestroyIcon(void *icon)
{
	return icon != 0 && GdipDisposeImage(icon) == 0;
}
