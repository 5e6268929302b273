/*
 * Stand-in for the message part of Windows CE's coredll.dll, for Linux.
 * A table of message windows, each one a callback: CreateMessageWindow registers one and returns
 * its handle, and SendMessageW delivers a message at once to one handle, or to every window for
 * HWND_BROADCAST. Windows are never destroyed, as the library never destroys one.
 */
#include <stdint.h>
#include <stdlib.h>

#define HWND_BROADCAST ((void *)0xFFFF)

typedef intptr_t (*WNDPROC)(void *hWnd, uint32_t msg, uintptr_t wParam, intptr_t lParam);

static WNDPROC *windows;
static size_t count;

/* Handles are the table's index plus one, so no window has handle 0 or HWND_BROADCAST. */
void *CreateMessageWindow(WNDPROC wndProc)
{
	WNDPROC *grown = realloc(windows, (count + 1) * sizeof *windows);
	if (grown == NULL)
		return NULL;
	windows = grown;
	windows[count++] = wndProc;
	return (void *)(uintptr_t)count;
}

intptr_t SendMessageW(void *hWnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
	size_t i;
	if (hWnd == HWND_BROADCAST) {
		for (i = 0; i < count; i++)
			windows[i]((void *)(i + 1), msg, wParam, lParam);
		return 0;
	}
	i = (uintptr_t)hWnd;
	if (i == 0 || i > count)
		return 0;
	return windows[i - 1]((void *)i, msg, wParam, lParam);
}
