/*
 * Stand-in for the Windows API: the three kernel32 profile (INI file) functions that
 * src/Ini/IniFile.cs and src/Utils/IniFile.cs call through DllImport("kernel32").
 * build-and-test.sh builds it as stubs/libkernel32.so, which the build copies beside the
 * assemblies, so that Mono on Linux resolves the imports to it.
 * As on Windows: section and key names compare case-insensitively, blanks around names and
 * values are dropped, '\' in paths is taken as '/', and strings are ANSI bytes.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct {
    const char *start, *next;   /* the whole line, and the start of the next one */
    const char *b, *e;          /* the line without surrounding blanks */
    const char *eq, *ke;        /* the '=' (NULL if none) and the end of the key before it */
} line_t;

static char *unix_path(const char *path)
{
    char *s = strdup(path), *c;
    for (c = s; *c; c++)
        if (*c == '\\')
            *c = '/';
    return s;
}

/* The whole file as a string; an empty one if the file cannot be read. */
static char *load(const char *path, long *len)
{
    char *p = unix_path(path), *text;
    FILE *f = fopen(p, "rb");
    free(p);
    *len = 0;
    if (f && fseek(f, 0, SEEK_END) == 0 && (*len = ftell(f)) > 0) {
        fseek(f, 0, SEEK_SET);
        text = malloc(*len + 1);
        *len = (long)fread(text, 1, *len, f);
    } else {
        text = malloc(1);
        *len = 0;
    }
    if (f)
        fclose(f);
    text[*len] = 0;
    return text;
}

static void trim(const char **b, const char **e)
{
    while (*b < *e && isspace((unsigned char)**b))
        (*b)++;
    while (*e > *b && isspace((unsigned char)(*e)[-1]))
        (*e)--;
}

static int same(const char *b, const char *e, const char *name)
{
    size_t n = (size_t)(e - b);
    return strlen(name) == n && strncasecmp(b, name, n) == 0;
}

static void split(const char *p, line_t *l)
{
    const char *kb;
    l->start = l->b = p;
    l->e = p + strcspn(p, "\n");
    l->next = *l->e ? l->e + 1 : l->e;
    trim(&l->b, &l->e);
    l->eq = memchr(l->b, '=', (size_t)(l->e - l->b));
    kb = l->b;
    l->ke = l->eq ? l->eq : l->e;
    trim(&kb, &l->ke);
}

/* -1 if the line is no section header, else whether it names section. */
static int header(const line_t *l, const char *section)
{
    const char *b = l->b + 1, *e;
    if (l->b == l->e || *l->b != '[')
        return -1;
    e = memchr(b, ']', (size_t)(l->e - b));
    if (!e)
        e = l->e;
    trim(&b, &e);
    return same(b, e, section);
}

/* Finds key in the first section named section. *sec is where a new key of the section goes
   (after its last non-blank line), NULL if there is no such section. Returns whether found. */
static int find(const char *text, const char *section, const char *key, line_t *hit, const char **sec)
{
    const char *p = text;
    line_t l;
    int in = 0, h;
    *sec = NULL;
    while (*p) {
        split(p, &l);
        p = l.next;
        if ((h = header(&l, section)) >= 0) {
            if (*sec && !h)
                break;
            if ((in = h))
                *sec = l.next;
        } else if (in && l.b != l.e) {
            *sec = l.next;
            if (l.eq && same(l.b, l.ke, key)) {
                *hit = l;
                return 1;
            }
        }
    }
    return 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size,
                            const char *path)
{
    long n;
    char *text = load(path, &n);
    const char *b = def ? def : "", *e = b + strlen(b), *sec;
    int len = 0;
    line_t l;
    if (find(text, section, key, &l, &sec)) {
        b = l.eq + 1;
        e = l.e;
        trim(&b, &e);
        if (e - b >= 2 && (*b == '"' || *b == '\'') && e[-1] == *b)
            b++, e--;
    }
    if (size > 0) {
        len = e - b < size - 1 ? (int)(e - b) : size - 1;
        memcpy(buf, b, (size_t)len);
        buf[len] = 0;
    }
    free(text);
    return len;
}

/* Copies len bytes of s to buf at *pos, keeping two bytes for the closing NULs; 0 if they do not fit. */
static int add(char *buf, int size, int *pos, const char *s, long len)
{
    for (; len > 0; len--, s++) {
        if (*pos >= size - 2)
            return 0;
        buf[(*pos)++] = *s;
    }
    return 1;
}

/* The section's entries as key=value, each ended by a NUL, with a final extra NUL. Returns the
   characters copied less the final NUL, or size - 2 if the buffer was too small. */
int GetPrivateProfileSection(const char *section, char *buf, int size, const char *path)
{
    long n;
    char *text = load(path, &n);
    const char *p = text, *v, *ve;
    int in = 0, h, pos = 0, full = size < 2;
    line_t l;
    while (*p && !full) {
        split(p, &l);
        p = l.next;
        if ((h = header(&l, section)) >= 0)
            in = h;
        else if (in && l.b != l.e) {
            v = l.eq ? l.eq + 1 : l.e;
            ve = l.e;
            trim(&v, &ve);
            full = !(add(buf, size, &pos, l.b, l.ke - l.b)
                     && (!l.eq || (add(buf, size, &pos, "=", 1) && add(buf, size, &pos, v, ve - v)))
                     && add(buf, size, &pos, "", 1));
        }
    }
    if (size >= 2) {
        pos = full ? size - 2 : pos;
        buf[pos] = buf[pos + 1] = 0;
    }
    free(text);
    return size >= 2 ? pos : 0;
}

long long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    long n;
    char *text = load(path, &n), *p = unix_path(path);
    const char *sec, *cut, *rest, *nl = strchr(text, '\r') ? "\r\n" : "\n";
    line_t l;
    int found = find(text, section, key, &l, &sec);
    FILE *f = fopen(p, "wb");
    free(p);
    if (!f) {
        free(text);
        return 0;
    }
    cut = found ? l.start : sec ? sec : text + n;
    rest = found ? l.next : cut;
    fwrite(text, 1, (size_t)(cut - text), f);
    if (cut > text && cut[-1] != '\n')
        fputs(nl, f);
    if (!sec)
        fprintf(f, "[%s]%s", section, nl);
    if (found)  /* an existing key keeps its name as written */
        key = l.b, n = l.ke - l.b;
    else
        n = (long)strlen(key);
    fprintf(f, "%.*s=%s%s%s", (int)n, key, val ? val : "", nl, rest);
    fclose(f);
    free(text);
    return 1;
}
