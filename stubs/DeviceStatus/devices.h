/* Stand-in for the maker's native device libraries (shared part): reads the device data file
   (DORTERO_DEVICES, else devices.ini beside the library) into a list of section/key/value
   entries. Each [device] section gets its own number so its keys stay together. */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { char section[128]; int device; char key[64]; char value[512]; } entry;
typedef struct { entry *entries; int count; int device_count; char answer[512]; } devices;

static void trim(char *s)
{
    size_t n = strlen(s);
    while (n > 0 && isspace((unsigned char)s[n - 1])) s[--n] = 0;
    size_t lead = strspn(s, " \t");
    memmove(s, s + lead, strlen(s + lead) + 1);
}

static devices *load_devices(void)
{
    char path[1024];
    const char *env = getenv("DORTERO_DEVICES");
    Dl_info self;
    if (env) {
        snprintf(path, sizeof path, "%s", env);
    } else if (dladdr((void *)load_devices, &self) && self.dli_fname) {
        snprintf(path, sizeof path, "%s", self.dli_fname);
        char *slash = strrchr(path, '/');
        snprintf(slash ? slash + 1 : path, sizeof path - (slash ? slash + 1 - path : 0), "devices.ini");
    } else {
        snprintf(path, sizeof path, "devices.ini");
    }
    devices *d = calloc(1, sizeof *d);
    FILE *f = fopen(path, "r");
    if (!f) return d;
    char line[1024], section[128] = "";
    int device = 0, devices_seen = 0;
    while (fgets(line, sizeof line, f)) {
        trim(line);
        char *eq = strchr(line, '=');
        if (line[0] == '[') {
            char *end = strchr(line, ']');
            if (end) *end = 0;
            snprintf(section, sizeof section, "%s", line + 1);
            device = strcmp(section, "device") == 0 ? ++devices_seen : 0;
        } else if (line[0] != ';' && eq && section[0]) {
            *eq = 0;
            d->entries = realloc(d->entries, (d->count + 1) * sizeof(entry));
            entry *e = &d->entries[d->count++];
            snprintf(e->section, sizeof e->section, "%s", section);
            e->device = device;
            snprintf(e->key, sizeof e->key, "%s", line);
            snprintf(e->value, sizeof e->value, "%s", eq + 1);
            trim(e->key);
            trim(e->value);
        }
    }
    fclose(f);
    d->device_count = devices_seen;
    return d;
}

static void free_devices(devices *d)
{
    if (d) free(d->entries);
    free(d);
}

/* The value of key in the section (feature sections) or device number (device > 0). */
static inline const char *lookup(devices *d, const char *section, int device, const char *key)
{
    for (int i = 0; i < d->count; i++) {
        entry *e = &d->entries[i];
        if ((device ? e->device == device : strcmp(e->section, section) == 0) && strcmp(e->key, key) == 0)
            return e->value;
    }
    return NULL;
}

static inline int contains_nocase(const char *text, const char *part)
{
    size_t n = strlen(part);
    for (; *text; text++)
        if (strncasecmp(text, part, n) == 0) return 1;
    return n == 0;
}
