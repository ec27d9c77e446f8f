/*
 * Stand-in for shell32.dll's SHGetFileInfo, which does not exist on Linux. Mono loads it as
 * libshell32.so from the folder of ProcessJuggler.exe. Like the real call, it fails for a file
 * that does not exist; for any other file it hands back a blank 16x16 icon in the SHFILEINFO's
 * hIcon. Under Mono an icon handle is a libgdiplus bitmap, so the icon is made with libgdiplus.
 */
#include <stddef.h>
#include <unistd.h>

#define PixelFormat32bppARGB 0x26200A

int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
int GdipCreateHICONFromBitmap(void *bitmap, void **icon);
int GdipDisposeImage(void *image);

/* info points at the SHFILEINFO, whose first field is hIcon. */
void *SHGetFileInfo(const char *path, unsigned int attributes, void **info, unsigned int size, unsigned int flags)
{
	void *bitmap = NULL;
	if (access(path, F_OK) != 0)
		return NULL;
	if (GdipCreateBitmapFromScan0(16, 16, 0, PixelFormat32bppARGB, NULL, &bitmap) != 0)
		return NULL;
	GdipCreateHICONFromBitmap(bitmap, info);
	GdipDisposeImage(bitmap);
	return (void *)1;
}
