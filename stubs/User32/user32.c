/* Stand-in for the Windows window manager's user32.dll, which is not on this machine. Mono maps
 * user32.dll to this library (dllmap in AutoLogonManaged.exe.config); it does the calls that
 * AutoLogonManaged makes on the X display. A window handle is an X window id. */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <pthread.h>
#include <stdint.h>
#include <string.h>

#define SW_HIDE 0

typedef int (*EnumWindowsProc)(intptr_t hWnd, int lParam);

static int IgnoreError(Display *dpy, XErrorEvent *ev) { (void)dpy; (void)ev; return 0; }

/* Mono's Control.Handle is an inner window: its top-level window is the child of the root. */
static Window TopLevel(Display *dpy, Window w)
{
    Window root, parent, *children;
    unsigned int n;
    while (XQueryTree(dpy, w, &root, &parent, &children, &n)) {
        if (children) XFree(children);
        if (parent == root || parent == 0) break;
        w = parent;
    }
    return w;
}

int EnumWindows(EnumWindowsProc proc, int lParam)
{
    Display *dpy = XOpenDisplay(NULL);
    Window root, parent, *children = NULL;
    unsigned int n = 0, i;
    if (!dpy) return 0;
    XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &children, &n);
    XCloseDisplay(dpy);
    for (i = 0; i < n; i++)
        if (!proc((intptr_t)children[i], lParam)) break;
    if (children) XFree(children);
    return 1;
}

int GetWindowText(intptr_t hWnd, char *text, int size)
{
    Display *dpy = XOpenDisplay(NULL);
    XErrorHandler old;
    char *name = NULL;
    if (!dpy || size <= 0) return 0;
    old = XSetErrorHandler(IgnoreError);
    text[0] = 0;
    if (XFetchName(dpy, (Window)hWnd, &name) && name) {
        strncpy(text, name, size - 1);
        text[size - 1] = 0;
        XFree(name);
    }
    XSync(dpy, False);
    XSetErrorHandler(old);
    XCloseDisplay(dpy);
    return (int)strlen(text);
}

/* A window without WM_CLASS (Mono's Windows Forms sets none) gets the class name that Windows
 * Forms registers on Windows. */
int RealGetWindowClass(intptr_t hWnd, char *text, int size)
{
    Display *dpy = XOpenDisplay(NULL);
    XErrorHandler old;
    XClassHint hint;
    if (!dpy || size <= 0) return 0;
    old = XSetErrorHandler(IgnoreError);
    strncpy(text, "WindowsForms10.Window.8.app.0", size - 1);
    text[size - 1] = 0;
    if (XGetClassHint(dpy, (Window)hWnd, &hint)) {
        strncpy(text, hint.res_class, size - 1);
        XFree(hint.res_name);
        XFree(hint.res_class);
    }
    XSync(dpy, False);
    XSetErrorHandler(old);
    XCloseDisplay(dpy);
    return (int)strlen(text);
}

/* SW_HIDE as on Windows, where the command is posted: a window not mapped yet is unmapped as
 * soon as it is mapped. */
static void *HideWhenMapped(void *arg)
{
    Display *dpy = XOpenDisplay(NULL);
    Window top;
    XWindowAttributes attr;
    XEvent ev;
    if (!dpy) return NULL;
    top = TopLevel(dpy, (Window)(intptr_t)arg);
    XSelectInput(dpy, top, StructureNotifyMask);
    if (XGetWindowAttributes(dpy, top, &attr) && attr.map_state == IsUnmapped) {
        do XNextEvent(dpy, &ev);
        while (!(ev.type == MapNotify && ev.xmap.window == top) && ev.type != DestroyNotify);
    }
    XUnmapWindow(dpy, top);
    XSync(dpy, False);
    XCloseDisplay(dpy);
    return NULL;
}

int ShowWindowAsync(intptr_t hWnd, int cmdShow)
{
    Display *dpy;
    XErrorHandler old;
    if (cmdShow == SW_HIDE) {
        pthread_t thread;
        if (pthread_create(&thread, NULL, HideWhenMapped, (void *)hWnd)) return 0;
        pthread_detach(thread);
        return 1;
    }
    dpy = XOpenDisplay(NULL);
    if (!dpy) return 0;
    old = XSetErrorHandler(IgnoreError);
    XMapRaised(dpy, TopLevel(dpy, (Window)hWnd));
    XSync(dpy, False);
    XSetErrorHandler(old);
    XCloseDisplay(dpy);
    return 1;
}

int SetForegroundWindow(intptr_t hWnd)
{
    Display *dpy = XOpenDisplay(NULL);
    XErrorHandler old;
    Window top;
    if (!dpy) return 0;
    old = XSetErrorHandler(IgnoreError);
    top = TopLevel(dpy, (Window)hWnd);
    XRaiseWindow(dpy, top);
    XSetInputFocus(dpy, top, RevertToParent, CurrentTime);
    XSync(dpy, False);
    XSetErrorHandler(old);
    XCloseDisplay(dpy);
    return 1;
}
