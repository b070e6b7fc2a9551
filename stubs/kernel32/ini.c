/*
 * Stand-in for the two Windows kernel32 INI calls that ToxPDX uses (GetPrivateProfileString and
 * WritePrivateProfileString), which Mono doesn't have. Built into libkernel32.so beside
 * ToxPDX.exe; ToxPDX.exe.config maps kernel32.dll to it off Windows.
 * An INI file here is "[Section]" headers and "Key=Value" lines; names match without case.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = malloc(size + 1);
    size_t got = fread(text, 1, size, f);
    text[got] = '\0';
    fclose(f);
    return text;
}

/* Copies s[0..n) without its surrounding white space into a new string. */
static char *trimmed(const char *s, size_t n)
{
    while (n > 0 && isspace((unsigned char)*s)) { s++; n--; }
    while (n > 0 && isspace((unsigned char)s[n - 1])) n--;
    char *out = malloc(n + 1);
    memcpy(out, s, n);
    out[n] = '\0';
    return out;
}

/* Looks at one line: returns 1 for a section header (name in *name), 2 for Key=Value (key in
   *name, value in *value), 0 for anything else. */
static int parse_line(const char *line, size_t n, char **name, char **value)
{
    char *t = trimmed(line, n);
    size_t len = strlen(t);
    int kind = 0;
    char *eq = strchr(t, '=');
    if (len > 1 && t[0] == '[' && t[len - 1] == ']') {
        *name = trimmed(t + 1, len - 2);
        kind = 1;
    } else if (eq) {
        *name = trimmed(t, eq - t);
        *value = trimmed(eq + 1, strlen(eq + 1));
        kind = 2;
    }
    free(t);
    return kind;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *returned, int size, const char *path)
{
    const char *found = def ? def : "";
    char *value_found = NULL;
    char *text = read_file(path);
    int in_section = 0;
    for (char *line = text; line && *line && !value_found; ) {
        size_t n = strcspn(line, "\n");
        char *name = NULL, *value = NULL;
        int kind = parse_line(line, n, &name, &value);
        if (kind == 1) in_section = strcasecmp(name, section) == 0;
        else if (kind == 2 && in_section && strcasecmp(name, key) == 0) value_found = strdup(value);
        free(name);
        free(value);
        line += n + (line[n] == '\n');
    }
    if (value_found) found = value_found;
    int copied = 0;
    if (size > 0) {
        copied = (int)strlen(found);
        if (copied > size - 1) copied = size - 1;
        memcpy(returned, found, copied);
        returned[copied] = '\0';
    }
    free(value_found);
    free(text);
    return copied;
}

/* Replaces the key's line in its section, or adds it at the end of the section (adding the
   section at the end of the file when there is none); a NULL value removes the key. */
int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char *text = read_file(path);
    const char *src = text ? text : "";
    size_t total = strlen(src);
    size_t cut_start = total, cut_end = total; /* the span the new line replaces */
    int in_section = 0, section_seen = 0;
    for (size_t pos = 0; pos < total; ) {
        size_t n = strcspn(src + pos, "\n");
        size_t next = pos + n + (src[pos + n] == '\n');
        char *name = NULL, *val = NULL;
        int kind = parse_line(src + pos, n, &name, &val);
        int done = 0;
        if (kind == 1) {
            if (in_section) done = 1; /* leaving our section: add before this header */
            else if (strcasecmp(name, section) == 0) { in_section = section_seen = 1; cut_start = cut_end = next; }
        } else if (kind == 2 && in_section) {
            if (strcasecmp(name, key) == 0) { cut_start = pos; cut_end = next; done = 2; }
            else cut_start = cut_end = next;
        }
        free(name);
        free(val);
        if (done) break;
        pos = next;
    }
    FILE *f = fopen(path, "wb");
    if (!f) { free(text); return 0; }
    fwrite(src, 1, cut_start, f);
    if (cut_start > 0 && src[cut_start - 1] != '\n') fputc('\n', f);
    if (!section_seen) fprintf(f, "[%s]\n", section);
    if (value) fprintf(f, "%s=%s\n", key, value);
    fwrite(src + cut_end, 1, total - cut_end, f);
    fclose(f);
    free(text);
    return 1;
}
