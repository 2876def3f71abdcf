/* Stand-in for the maker's native UVCDeviceControl.dll (UVC device access), built as a shared
   object of that name. The video devices of the device data file (classes Image and Camera) are
   its devices; their display names have the DirectShow form built from the PnP instance ID. */
#include "devices.h"

void *CreateInstance(void) { return load_devices(); }

void DisposeInstance(void *instance) { free_devices(instance); }

/* The device number of the index-th video device, or 0. */
static int video_device(devices *d, int index)
{
    for (int device = 1; device <= d->device_count; device++) {
        const char *cls = lookup(d, NULL, device, "Class");
        if (cls && (strcasecmp(cls, "Image") == 0 || strcasecmp(cls, "Camera") == 0) && index-- == 0)
            return device;
    }
    return 0;
}

int GetDeviceCount(void *instance, int *count)
{
    *count = 0;
    while (video_device(instance, *count)) (*count)++;
    return 1;
}

int GetDeviceDisplayName(void *instance, int index, char *name)
{
    int device = video_device(instance, index);
    if (!device) return 0;
    char *out = name + sprintf(name, "@device:pnp:\\\\?\\");
    for (const char *p = lookup(instance, NULL, device, "PnPID"); *p; p++)
        *out++ = *p == '\\' ? '#' : (char)tolower((unsigned char)*p);
    strcpy(out, "#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\\global");
    return 1;
}

const char *GetUVCFWVersion(void *instance, const char *display)
{
    devices *d = instance;
    char name[1024];
    for (int i = 0; GetDeviceDisplayName(d, i, name); i++) {
        if (strcasecmp(name, display) == 0) {
            const char *firmware = lookup(d, NULL, video_device(d, i), "Firmware");
            snprintf(d->answer, sizeof d->answer, "%s", firmware ? firmware : "");
            return d->answer;
        }
    }
    return "";
}

/* Extension-unit access is not modelled: the device answers nothing. */
int SetExtensionUnit(void *instance, const char *display, int id, unsigned char *content, int size) { return 0; }

int GetExtensionUnit(void *instance, const char *display, int id, unsigned char *content, int *size) { return 0; }
