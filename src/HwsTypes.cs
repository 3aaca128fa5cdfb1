using System.Runtime.InteropServices;

namespace CS_TEST
{
    /// <summary>
    /// The values match the native library's codes. A device may report a code not named here.
    /// </summary>
    internal enum HwsPixelFormat
    {
        Unknown = 0,
        YUY2 = 1,
        NV12 = 2,
        RGB24 = 3,
        RGB32 = 4,
        MJPG = 5
    }

    internal enum HwsColorSpace
    {
        Auto = 0
    }

    internal enum HwsColorRange
    {
        Auto = 0
    }

    internal enum HwsOsdItemType
    {
        Text = 0,
        Image = 1
    }

    /// <summary>
    /// Laid out as the native side's struct: a NUL-terminated name of at most 255 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct HwsDeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Name;
    }

    /// <summary>
    /// One capability of a video device, laid out as the native side's struct. The frame rate is
    /// fpsNum / fpsDen.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct HwsVideoFormat
    {
        public int width;
        public int height;
        public uint fpsNum;
        public uint fpsDen;
        public HwsPixelFormat pixelFormat;
    }

    internal struct HwsVideoInputConfig
    {
        public int deviceIndex;
        public int width;
        public int height;
        public int fps;
        public HwsPixelFormat pixelFormat;
        public HwsColorSpace colorSpace;
        public HwsColorRange colorRange;
        public int bufferCount;
    }

    internal struct HwsOsdItem
    {
        public int id;
        public int enable;
        public HwsOsdItemType type;
        public int zOrder;
        public int x;
        public int y;
        public int width;
        public int height;
        public float opacity;
        /// <summary>Packed as 0xAARRGGBB, as is backgroundColor.</summary>
        public uint color;
        public uint backgroundColor;
        public int transparentBackground;
        public int fontSize;
        public string text;
        public string fontName;
        public string filePath;
    }

    internal struct HwsCropRect
    {
        public int x;
        public int y;
        public int width;
        public int height;
    }

    internal static class HwsFormatNames
    {
        /// <summary>
        /// The display name of a pixel format; a code the enum does not name shows as its number.
        /// </summary>
        public static string FormatName(this HwsPixelFormat format)
        {
            return format.ToString();
        }

        /// <summary>
        /// The same text as FormatName for the capability's pixel format.
        /// </summary>
        public static string CapFormatName(this HwsVideoFormat format)
        {
            return format.pixelFormat.FormatName();
        }
    }
}
