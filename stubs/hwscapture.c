/*
 * Stand-in for the native capture library (hwscapture) that src/Native.cs binds to. There is no
 * capture hardware, driver or SDK on these machines, so this file simulates two video devices and
 * two audio inputs, and the property pages print a line instead of opening a window. It is built
 * with gcc into libhwscapture.so by src/DialogsV4.csproj where the OS is not Windows.
 */
#include <stdio.h>
#include <string.h>

/* The codes of HwsPixelFormat; UNNAMED is one that the enum does not name. */
enum { UNKNOWN = 0, YUY2 = 1, NV12 = 2, RGB24 = 3, RGB32 = 4, MJPG = 5, UNNAMED = 99 };

typedef struct { char name[256]; } HwsDeviceInfo;
typedef struct { int width, height; unsigned fpsNum, fpsDen; int pixelFormat; } HwsVideoFormat;
typedef struct { HwsVideoFormat format; int readFails; } Capability;
typedef struct { const char *name; const Capability *caps; int count; } VideoDevice;

#define COUNT(a) ((int)(sizeof(a) / sizeof((a)[0])))

static const Capability device0[] = {
    {{1920, 1080, 60, 1, NV12}, 0},
    {{1920, 1080, 30, 1, NV12}, 0},
    {{1920, 1080, 30, 1, MJPG}, 0},
    {{1280, 720, 30000, 1001, YUY2}, 0},
    {{1280, 720, 60, 1, RGB24}, 0},
    {{1280, 720, 30, 1, UNNAMED}, 0},
    {{640, 480, 30, 1, UNKNOWN}, 0},
    {{0, 0, 30, 1, NV12}, 0},
    {{800, 600, 30, 1, YUY2}, 1}, /* the driver fills the entry, then reports the read failed */
    {{640, 480, 30, 1, RGB32}, 0},
};
static const Capability device1[] = {
    {{1280, 720, 30, 1, UNNAMED}, 0},
};
static const VideoDevice videoDevices[] = {
    {"Stand-in HDMI Capture", device0, COUNT(device0)},
    {"Stand-in USB Camera", device1, COUNT(device1)},
};
static const char *const audioDevices[] = {"Stand-in Line In", "Stand-in Microphone"};

static int FillInfo(const char *name, HwsDeviceInfo *info)
{
    memset(info, 0, sizeof *info);
    if (name == NULL) return -1;
    strncpy(info->name, name, sizeof info->name - 1);
    return 0;
}

static int ShowPage(const char *page, int device)
{
    printf("%s property page: device %d\n", page, device);
    fflush(stdout);
    return 0;
}

int HWS_RefreshDeviceList(void) { return 0; }

int HWS_GetVideoDeviceCount(void) { return COUNT(videoDevices); }

int HWS_GetVideoDeviceInfo(int device, HwsDeviceInfo *info)
{
    return FillInfo(device >= 0 && device < COUNT(videoDevices) ? videoDevices[device].name : NULL, info);
}

int HWS_GetVideoCapabilityCount(int device)
{
    return device >= 0 && device < COUNT(videoDevices) ? videoDevices[device].count : 0;
}

int HWS_GetVideoCapability(int device, int index, HwsVideoFormat *format)
{
    memset(format, 0, sizeof *format);
    if (index < 0 || index >= HWS_GetVideoCapabilityCount(device)) return -1;
    *format = videoDevices[device].caps[index].format;
    return videoDevices[device].caps[index].readFails ? -1 : 0;
}

int HWS_GetAudioInputDeviceCount(void) { return COUNT(audioDevices); }

int HWS_GetAudioInputDeviceInfo(int device, HwsDeviceInfo *info)
{
    return FillInfo(device >= 0 && device < COUNT(audioDevices) ? audioDevices[device] : NULL, info);
}

int HWS_ShowVideoDevicePropertyPage(void *owner, int device)
{
    (void)owner;
    return ShowPage("Video device", device);
}

int HWS_ShowVideoCrossbarPropertyPage(void *owner, int device)
{
    (void)owner;
    return ShowPage("Video crossbar", device);
}
