/* Stand-in for the Windows kernel32 functions that the code imports (IniFile, FormTest):
   the private-profile (INI file) functions do the real work on the file; sections and keys are
   matched without regard to case, the file and the section are created on write, and a read
   that finds nothing gives the default. Built by the build into libkernel32.so. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <fcntl.h>
#include <unistd.h>
#include <sys/file.h>

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* Reads the whole file into memory; returns NULL when it can't be read. */
static char *slurp(const char *path, long *len)
{
    FILE *f = fopen(path, "rb");
    char *buf;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    *len = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(*len + 1);
    *len = (long)fread(buf, 1, *len, f);
    buf[*len] = 0;
    fclose(f);
    return buf;
}

/* Is this line the header of the section? */
static int is_section(const char *line, const char *section)
{
    char tmp[1024];
    char *t, *close;
    strncpy(tmp, line, sizeof tmp - 1);
    tmp[sizeof tmp - 1] = 0;
    t = trim(tmp);
    if (*t != '[') return 0;
    close = strchr(t, ']');
    if (!close) return 0;
    *close = 0;
    return strcasecmp(trim(t + 1), section) == 0;
}

/* Splits "key=value" in place; returns the value or NULL for a line that is no entry. */
static char *split_entry(char *line, char **key)
{
    char *eq = strchr(line, '=');
    char *t = trim(line);
    if (!eq || *t == ';' || *t == '[') return NULL;
    *eq = 0;
    *key = trim(line);
    return trim(eq + 1);
}

static int copy_out(char *dst, int size, const char *src)
{
    int n;
    if (size <= 0) return 0;
    n = (int)strlen(src);
    if (n > size - 1) n = size - 1;
    memcpy(dst, src, n);
    dst[n] = 0;
    return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    long len;
    char *buf = slurp(path, &len), *line, *save = NULL, *k, *v;
    int in = 0, n;
    if (buf && section && key)
        for (line = strtok_r(buf, "\r\n", &save); line; line = strtok_r(NULL, "\r\n", &save)) {
            char *t = trim(line);
            if (*t == '[') { in = is_section(t, section); continue; }
            if (in && (v = split_entry(t, &k)) && strcasecmp(k, key) == 0) {
                n = copy_out(ret, size, v);
                free(buf);
                return n;
            }
        }
    free(buf);
    return copy_out(ret, size, def ? def : "");
}

int GetPrivateProfileSection(const char *section, char *ret, int size, const char *path)
{
    long len;
    char *buf = slurp(path, &len), *line, *save = NULL;
    int in = 0, used = 0;
    if (size < 2) return 0;
    if (buf)
        for (line = strtok_r(buf, "\r\n", &save); line; line = strtok_r(NULL, "\r\n", &save)) {
            char *t = trim(line);
            int n;
            if (*t == '[') { in = is_section(t, section); continue; }
            if (!in || !*t || *t == ';') continue;
            n = (int)strlen(t);
            if (used + n + 2 > size) break;
            memcpy(ret + used, t, n + 1);
            used += n + 1;
        }
    free(buf);
    ret[used] = 0;
    if (used == 0) ret[1] = 0;
    return used;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    long len = 0;
    char *buf, *p, *next, *k, tmp[4096], lock[4096];
    FILE *f;
    int in = 0, seen = 0, done = 0, fd;
    if (!section) return 0;
    /* Readers never see a half-written file: the new content goes beside it and is renamed over it, one writer at a time. */
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    snprintf(lock, sizeof lock, "%s.lock", path);
    fd = open(lock, O_RDWR | O_CREAT, 0666);
    flock(fd, LOCK_EX);
    buf = slurp(path, &len);
    f = fopen(tmp, "wb");
    if (!f) { free(buf); close(fd); return 0; }
    for (p = buf; p && *p; p = next) {
        char line[4096], copy[4096];
        size_t n = strcspn(p, "\n");
        next = p[n] ? p + n + 1 : p + n;
        if (n >= sizeof line) n = sizeof line - 1;
        memcpy(line, p, n);
        line[n] = 0;
        if (n && line[n - 1] == '\r') line[n - 1] = 0;
        strcpy(copy, line);
        if (*trim(copy) == '[') {
            if (in && !done && key && val) { fprintf(f, "%s=%s\r\n", key, val); done = 1; }
            in = is_section(line, section);
            if (in) seen = 1;
        } else if (in && key && split_entry(copy, &k) && strcasecmp(k, key) == 0) {
            if (!done && val) fprintf(f, "%s=%s\r\n", k, val);
            done = 1;
            continue;
        }
        if (*line || *next) fprintf(f, "%s\r\n", line);
    }
    if (key && val && !done) {
        if (!seen) fprintf(f, "[%s]\r\n", section);
        fprintf(f, "%s=%s\r\n", key, val);
    }
    fclose(f);
    rename(tmp, path);
    close(fd);
    free(buf);
    return 1;
}

unsigned int SetThreadExecutionState(unsigned int flags)
{
    static unsigned int state = 0x80000000u;
    unsigned int previous = state;
    state = flags;
    return previous;
}
