/*
 * Checks how the video dialog fills its device, resolution, format and frame-rate combos from the
 * device capabilities, and what Config holds after OK or Cancel. Open shows the dialog non-modally
 * so the combos can be set and read through their private fields. AssertShown checks both the
 * selected items and the summary label. The cases cover preselecting a usable starting config,
 * falling back to the first usable capability, hiding unusable capabilities, narrowing each combo
 * by the choices above it, switching devices, and Cancel.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CS_TEST
{
    /// <summary>
    /// Runs against the stand-in's devices: device 0 offers 1920 x 1080 NV12 60 first, device 1
    /// nothing the dialog renders.
    /// </summary>
    public class VideoSourceDialogTests
    {
        /// <summary>
        /// bufferCount is 0 here. An OK on a usable capability returns 4 instead, while the paths
        /// that keep the given config return this 0.
        /// </summary>
        private static readonly HwsVideoInputConfig Valid = Config(1280, 720, 29, HwsPixelFormat.YUY2);

        private static HwsVideoInputConfig Config(int width, int height, int fps, HwsPixelFormat format, int bufferCount = 0)
        {
            return new HwsVideoInputConfig { width = width, height = height, fps = fps, pixelFormat = format, bufferCount = bufferCount };
        }

        private static VideoSourceDialog Open(HwsVideoInputConfig config)
        {
            var dialog = new VideoSourceDialog(config);
            dialog.Show();
            return dialog;
        }

        private static ComboBox Combo(Form dialog, string name) => dialog.Field<ComboBox>(name);

        private static object[] Items(Form dialog, string name) => Combo(dialog, name).Items.Cast<object>().ToArray();

        /// <summary>
        /// Order matters because each combo's items depend on the choices above it. So the
        /// resolution is set before the format, and the format before the frame rate.
        /// </summary>
        private static void Choose(Form dialog, string resolution, string format, int fps)
        {
            Combo(dialog, "_resolution").SelectedItem = resolution;
            Combo(dialog, "_format").SelectedItem = format;
            Combo(dialog, "_fps").SelectedItem = fps;
        }

        private static void AssertShown(Form dialog, string resolution, string format, int fps)
        {
            // The frame-rate combo holds boxed ints, not strings, so the expected fps is compared
            // as an int.
            Assert.Equal(new object[] { resolution, format, fps }, new[] { "_resolution", "_format", "_fps" }.Select(n => Combo(dialog, n).SelectedItem));
            // Lines are joined with CRLF, and the device shown is always 0 in these tests.
            Assert.Equal("Device: 0\r\nResolution: " + resolution + "\r\nFrame Rate: " + fps + " fps\r\nPixel Format: " + format, dialog.Field<Label>("_info").Text);
        }

        [Fact]
        public void ValidConfigIsPreselectedAndOkReturnsItOrTheChosenCapability()
        {
            using (var dialog = Open(Valid))
            {
                AssertShown(dialog, "1280 x 720", "YUY2", 29);
                dialog.Press("OK");
                Assert.Equal(Config(1280, 720, 29, HwsPixelFormat.YUY2, 4), dialog.Config);
            }
            using (var dialog = Open(Valid))
            {
                Choose(dialog, "1920 x 1080", "MJPG", 30);
                dialog.Press("OK");
                Assert.Equal(Config(1920, 1080, 30, HwsPixelFormat.MJPG, 4), dialog.Config);
            }
        }

        [Theory]
        [InlineData(0, 0, 0, (int)HwsPixelFormat.NV12)]
        [InlineData(1280, 720, 29, (int)HwsPixelFormat.Unknown)]
        public void UnusableConfigTakesTheFirstUsableCapability(int width, int height, int fps, int format)
        {
            using (var dialog = Open(Config(width, height, fps, (HwsPixelFormat)format)))
            {
                AssertShown(dialog, "1920 x 1080", "NV12", 60);
                Assert.Equal(Config(1920, 1080, 60, HwsPixelFormat.NV12, 4), dialog.Config);
            }
        }

        [Fact]
        public void CapabilitiesTheDialogCannotUseAreHidden()
        {
            using (var dialog = Open(Valid))
            {
                // 0 x 0 and the failed read of 800 x 600 are not listed.
                Assert.Equal(new object[] { "1920 x 1080", "1280 x 720", "640 x 480" }, Items(dialog, "_resolution"));
                // Nor is the format code the dialog does not render.
                Assert.Equal(new object[] { "YUY2", "RGB24" }, Items(dialog, "_format"));
                // Nor 640 x 480 in the Unknown format.
                Combo(dialog, "_resolution").SelectedItem = "640 x 480";
                Assert.Equal(new object[] { "RGB32" }, Items(dialog, "_format"));
            }
        }

        [Fact]
        public void ChoosingAFormatNarrowsTheRates()
        {
            using (var dialog = Open(Valid))
            {
                Combo(dialog, "_resolution").SelectedItem = "1920 x 1080";
                // At 1920 x 1080 the rate list holds 60 and 30. Choosing MJPG then leaves only 30,
                // the one rate listed for that pairing.
                Assert.Equal(new object[] { 60, 30 }, Items(dialog, "_fps"));
                Combo(dialog, "_format").SelectedItem = "MJPG";
                Assert.Equal(new object[] { 30 }, Items(dialog, "_fps"));
            }
        }

        [Fact]
        public void PickingADeviceTakesItsFirstCapabilityOrEmptiesTheCombos()
        {
            using (var dialog = Open(Valid))
            {
                Combo(dialog, "_device").SelectedIndex = 1;
                Assert.Empty(Items(dialog, "_resolution"));
                Assert.Empty(Items(dialog, "_format"));
                Assert.Empty(Items(dialog, "_fps"));
                Assert.Equal(string.Empty, dialog.Field<Label>("_info").Text);
                dialog.Press("OK");
                // With no capabilities to choose from, OK hands back the given config unchanged,
                // bufferCount 0 included.
                Assert.Equal(Valid, dialog.Config);
            }
            using (var dialog = Open(Valid))
            {
                Combo(dialog, "_device").SelectedIndex = 1;
                // Returning to device 0 takes its first usable capability, not the config the
                // dialog was opened with.
                Combo(dialog, "_device").SelectedIndex = 0;
                AssertShown(dialog, "1920 x 1080", "NV12", 60);
                dialog.Press("OK");
                Assert.Equal(Config(1920, 1080, 60, HwsPixelFormat.NV12, 4), dialog.Config);
            }
        }

        [Fact]
        public void CancelKeepsTheGivenConfig()
        {
            using (var dialog = Open(Valid))
            {
                Choose(dialog, "1920 x 1080", "MJPG", 30);
                dialog.Press("Cancel");
                // Cancel discards the chosen capability and returns the config that was passed in.
                Assert.Equal(Valid, dialog.Config);
            }
        }
    }
}
