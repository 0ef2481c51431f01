/*
 * Stand-in for the Windows desktop that the two WinForms programs in Wallpaper call: user32
 * (SystemParametersInfoW, MoveWindow, GetWindowRect), gdi32 (GetDeviceCaps) and WallpaperDLL.dll
 * (GetWallpaperHWND). Mono binds it through the <dllmap> in each program's .config.
 * On X11 the desktop's wallpaper window is the root window. A wallpaper handed to
 * SystemParametersInfoW(SPI_SETDESKWALLPAPER) is recorded as one line of UTF-8 in the file named by
 * WALLPAPER_DESKTOP_RECORD, else ~/.desktop-wallpaper, so a run can be checked.
 */
#include <X11/Xlib.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define SPI_SETDESKWALLPAPER 20
#define VERTRES 10
#define DESKTOPVERTRES 117

typedef struct { int32_t Left, Top, Right, Bottom; } RECT;

static Display *s_display;

static Display *display(void)
{
    if (!s_display) s_display = XOpenDisplay(NULL);
    return s_display;
}

static int ignore_error(Display *d, XErrorEvent *e) { (void)d; (void)e; return 0; }

int SystemParametersInfoW(uint32_t uiAction, uint32_t uiParam, const uint16_t *pvParam, uint32_t fWinIni)
{
    (void)uiParam; (void)fWinIni;
    if (uiAction != SPI_SETDESKWALLPAPER || !pvParam) return 0;
    char path[4096];
    const char *name = getenv("WALLPAPER_DESKTOP_RECORD");
    if (!name) {
        snprintf(path, sizeof path, "%s/.desktop-wallpaper", getenv("HOME") ? getenv("HOME") : ".");
        name = path;
    }
    FILE *f = fopen(name, "w");
    if (!f) return 0;
    for (; *pvParam; pvParam++) {            /* UTF-16 to UTF-8 (BMP is enough for paths) */
        uint16_t c = *pvParam;
        if (c < 0x80) fputc(c, f);
        else if (c < 0x800) { fputc(0xC0 | (c >> 6), f); fputc(0x80 | (c & 0x3F), f); }
        else { fputc(0xE0 | (c >> 12), f); fputc(0x80 | ((c >> 6) & 0x3F), f); fputc(0x80 | (c & 0x3F), f); }
    }
    fputc('\n', f);
    return fclose(f) == 0;
}

void *GetWallpaperHWND(void)
{
    Display *d = display();
    return d ? (void *)DefaultRootWindow(d) : NULL;
}

int MoveWindow(void *hWnd, int x, int y, int width, int height, int repaint)
{
    (void)repaint;
    Display *d = display();
    if (!d || !hWnd) return 0;
    if ((Window)hWnd == DefaultRootWindow(d)) return 1;   /* the root already spans the screen */
    XErrorHandler previous = XSetErrorHandler(ignore_error);
    XMoveResizeWindow(d, (Window)hWnd, x, y, width > 0 ? width : 1, height > 0 ? height : 1);
    XSync(d, False);
    XSetErrorHandler(previous);
    return 1;
}

int GetWindowRect(void *hWnd, RECT *lpRect)
{
    Display *d = display();
    XWindowAttributes a;
    Window child;
    int x, y;
    if (!d || !hWnd || !lpRect || !XGetWindowAttributes(d, (Window)hWnd, &a)) return 0;
    XTranslateCoordinates(d, (Window)hWnd, DefaultRootWindow(d), 0, 0, &x, &y, &child);
    lpRect->Left = x;
    lpRect->Top = y;
    lpRect->Right = x + a.width;
    lpRect->Bottom = y + a.height;
    return 1;
}

int GetDeviceCaps(void *hdc, int nIndex)
{
    (void)hdc;
    Display *d = display();
    if (!d || (nIndex != VERTRES && nIndex != DESKTOPVERTRES)) return 0;
    return DisplayHeight(d, DefaultScreen(d));
}
