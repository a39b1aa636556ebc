/* Stand-in for the Windows user32 window-message functions that the code imports (SynCom, FormTest).
   There are no Windows windows here: a registered message name gets a stable number in the range that
   Windows uses (0xC000-0xFFFF), and posting or sending to a window handle reaches nobody.
   Built by the build into libuser32.so. */
#include <string.h>
#include <strings.h>

static char names[256][128];
static int count;

int RegisterWindowMessage(const char *name)
{
    int i;
    if (!name || !*name) return 0;
    for (i = 0; i < count; i++)
        if (strcasecmp(names[i], name) == 0) return 0xC000 + i;
    if (count == 256) return 0;
    strncpy(names[count], name, 127);
    return 0xC000 + count++;
}

int PostMessage(int hwnd, int msg, int wparam, int lparam) { return 0; }
void *SendMessage(int hwnd, int msg, int wparam, int lparam) { return 0; }
int SendNotifyMessage(int hwnd, int msg, int wparam, int lparam) { return 0; }
