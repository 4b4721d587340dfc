/* Stand-in for the two Windows user32 calls the game makes (FindWindow, SetWindowText):
   one window, the player's (found by a null name or by its title), whose title is kept here; built with cc as user32.dll. */
#include <string.h>
#include <stdint.h>

static char title[256] = "";

intptr_t FindWindow(const char *className, const char *windowName)
{
    (void)className;
    if (windowName == 0 || strcmp(windowName, title) == 0)
        return 1;
    return 0;
}

int SetWindowText(intptr_t hwnd, const char *text)
{
    if (hwnd != 1 || text == 0)
        return 0;
    strncpy(title, text, sizeof(title) - 1);
    return 1;
}

const char *standInWindowTitle(void)
{
    return title;
}
