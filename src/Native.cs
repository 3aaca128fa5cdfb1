/*
 * Declares the native capture library's entry points for refreshing and counting devices, reading
 * each device's name, and reading a video device's capabilities one by index. It also declares
 * calls that open a video device's property page or crossbar page. All eight use the cdecl
 * convention and are called straight from managed code with no wrapping, so callers see the native
 * int results as they are.
 */
using System;
using System.Runtime.InteropServices;

namespace CS_TEST
{
    /// <summary>
    /// P/Invoke binding to the native capture library. Every call that reads a device returns 0
    /// on success.
    /// </summary>
    internal static class Native
    {
        /// <summary>
        /// The name is given without an extension, so the runtime adds the platform's library
        /// prefix or suffix when it loads the library.
        /// </summary>
        private const string Dll = "hwscapture";

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWS_RefreshDeviceList();

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWS_GetVideoDeviceCount();

        /// <summary>
        /// The name comes back through a fixed 256-byte ANSI buffer, as HwsDeviceInfo's layout
        /// declares.
        /// </summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWS_GetVideoDeviceInfo(int device, out HwsDeviceInfo info);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWS_GetVideoCapabilityCount(int device);

        /// <summary>
        /// index runs from 0 up to the count that HWS_GetVideoCapabilityCount reports for the same
        /// device.
        /// </summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWS_GetVideoCapability(int device, int index, out HwsVideoFormat format);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWS_GetAudioInputDeviceCount();

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWS_GetAudioInputDeviceInfo(int device, out HwsDeviceInfo info);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWS_ShowVideoDevicePropertyPage(IntPtr owner, int device);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWS_ShowVideoCrossbarPropertyPage(IntPtr owner, int device);
    }
}
