/* Stand-in for the maker's native DeviceInfoParser.dll (device-feature table), built as a shared
   object of that name. It answers feature keys from the device data file's model sections, keyed
   by the VID/PID or VEN/DEV part of the PnP ID or display name asked about. */
#include "devices.h"

void *CreateInstance(void) { return load_devices(); }

void DisposeInstance(void *instance) { free_devices(instance); }

int GetDeviceInfo(void *instance, const char *display, const char *key, char *value, int max)
{
    devices *d = instance;
    for (int i = 0; i < d->count; i++) {
        entry *e = &d->entries[i];
        if (e->device == 0 && contains_nocase(display, e->section) && strcmp(e->key, key) == 0) {
            snprintf(value, max, "%s", e->value);
            return 1;
        }
    }
    return 0;
}

/* Every model ID the table knows, comma-separated. */
int GetAllDevicePnpId(void *instance, char *value, int max)
{
    devices *d = instance;
    value[0] = 0;
    for (int i = 0; i < d->count; i++) {
        entry *e = &d->entries[i];
        if (e->device == 0 && (i == 0 || strcmp(d->entries[i - 1].section, e->section) != 0)) {
            size_t used = strlen(value);
            snprintf(value + used, max - used, "%s,", e->section);
        }
    }
    return value[0] != 0;
}
