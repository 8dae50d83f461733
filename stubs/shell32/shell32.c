/* Stand-in for the two Windows shell (shell32.dll) functions and the user32.dll function that
 * SystemUtilities calls; the Windows shell is not on these machines. Built into libshell32.so beside
 * the assemblies, where Mono finds it for DllImport("shell32.dll"), and linked as libuser32.so for
 * DllImport("user32.dll").
 *
 * ShellExecuteEx accepts a request that names a file and reports success.
 * SHGetFileInfo gives a blank 32x32 icon in hIcon: on Mono an icon handle is a libgdiplus bitmap.
 * DestroyIcon frees such an icon; GetGuiResources counts the icons not yet destroyed, as USER objects. */
#include <stddef.h>
#include <stdint.h>

typedef struct
{
    uint32_t GdiplusVersion;
    void *DebugEventCallback;
    int SuppressBackgroundThread;
    int SuppressExternalCodecs;
} GdiplusStartupInput;

extern int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
extern int GdipDisposeImage(void *image);

#define GR_USEROBJECTS 1
static uint32_t icons;

#define PixelFormat32bppARGB 0x26200A

/* the start of SHELLEXECUTEINFO as SystemUtilities.ShellExecuteInfo lays it out */
typedef struct
{
    int32_t cbSize;
    uint32_t fMask;
    void *hwnd;
    const void *lpVerb;
    const void *lpFile;
} SHELLEXECUTEINFO_HEAD;

int ShellExecuteEx(SHELLEXECUTEINFO_HEAD *info)
{
    return info != NULL && info->lpFile != NULL;
}

/* SHFILEINFO begins with hIcon */
void *SHGetFileInfo(const void *path, uint32_t attributes, void **info, uint32_t size, uint32_t flags)
{
    static uintptr_t token;
    void *bitmap = NULL;
    GdiplusStartupInput input = { 1, NULL, 0, 0 };

    if (token == 0 && GdiplusStartup(&token, &input, NULL) != 0)
        return NULL;
    if (GdipCreateBitmapFromScan0(32, 32, 0, PixelFormat32bppARGB, NULL, &bitmap) != 0)
        return NULL;
    info[0] = bitmap;
    icons++;
    return (void *)1;
}

int DestroyIcon(void *icon)
{
    if (icon == NULL || GdipDisposeImage(icon) != 0)
        return 0;
    icons--;
    return 1;
}

uint32_t GetGuiResources(void *process, uint32_t flags)
{
    return flags == GR_USEROBJECTS ? icons : 0;
}
