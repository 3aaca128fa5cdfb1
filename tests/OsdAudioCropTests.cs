/*
 * Drives the audio, text overlay, image overlay and crop dialogs the way a user would. Each test
 * shows its dialog non-modally so the test thread keeps running. It then sets controls through
 * their private field names, clicks a button by its caption and reads the dialog's public result.
 * The crop test also runs a second dialog that is closed with Cancel.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CS_TEST
{
    public class OsdAudioCropTests
    {
        [Fact]
        public void AudioDialogListsDevicesAndReturnsTheChosenIndex()
        {
            using (var dialog = new AudioSourceDialog())
            {
                dialog.Show();
                var device = dialog.Field<ComboBox>("_device");
                // Each entry reads as the device index, a colon and the device name, in index
                // order.
                Assert.Equal(new[] { "0: Stand-in Line In", "1: Stand-in Microphone" }, device.Items.Cast<string>());
                // Before any choice is made, DeviceIndex is the first device's 0.
                Assert.Equal(0, dialog.DeviceIndex);
                device.SelectedIndex = 1;
                dialog.Press("OK");
                Assert.Equal(1, dialog.DeviceIndex);
            }
        }

        [Fact]
        public void TextOsdDialogReturnsWhatWasTyped()
        {
            using (var dialog = new TextOsdDialog())
            {
                dialog.Show();
                dialog.Field<TextBox>("_text").Text = "Live";
                dialog.Field<NumericUpDown>("_x").Value = 11;
                dialog.Field<NumericUpDown>("_y").Value = 12;
                dialog.Field<NumericUpDown>("_w").Value = 300;
                dialog.Field<NumericUpDown>("_h").Value = 40;
                // Opacity is entered as a percentage, so 50 becomes 0.5f in the item.
                dialog.Field<NumericUpDown>("_opacity").Value = 50;
                dialog.Field<NumericUpDown>("_fontSize").Value = 36;
                // A blank font name is replaced by the dialog's default font, which the last
                // assertion checks.
                dialog.Field<ComboBox>("_fontName").Text = " ";
                dialog.Field<CheckBox>("_transparent").Checked = true;
                dialog.Press("OK");

                HwsOsdItem item = dialog.Item;
                Assert.Equal(HwsOsdItemType.Text, item.type);
                // Text items are fixed at zOrder 100, and image items at 200.
                Assert.Equal(100, item.zOrder);
                Assert.Equal("Live", item.text);
                Assert.Equal(new[] { 11, 12, 300, 40, 36 }, new[] { item.x, item.y, item.width, item.height, item.fontSize });
                Assert.Equal(0.5f, item.opacity);
                Assert.Equal(0xFFFFFFFFu, item.color);
                // With AARRGGBB packing this is alpha 0x80 over black, while the text colour is
                // opaque white.
                Assert.Equal(0x80000000u, item.backgroundColor);
                Assert.Equal(1, item.transparentBackground);
                Assert.Equal("Microsoft YaHei", item.fontName);
            }
        }

        [Fact]
        public void ImageOsdDialogReturnsWhatWasTyped()
        {
            using (var dialog = new ImageOsdDialog())
            {
                dialog.Show();
                // The image dialog starts with the transparent box checked. Unchecking it yields
                // an opaque black background and transparentBackground 0.
                Assert.True(dialog.Field<CheckBox>("_transparent").Checked);
                dialog.Field<TextBox>("_path").Text = "/tmp/logo.png";
                dialog.Field<NumericUpDown>("_x").Value = 5;
                dialog.Field<NumericUpDown>("_y").Value = 6;
                dialog.Field<NumericUpDown>("_w").Value = 64;
                dialog.Field<NumericUpDown>("_h").Value = 32;
                dialog.Field<NumericUpDown>("_opacity").Value = 25;
                dialog.Field<CheckBox>("_transparent").Checked = false;
                dialog.Press("OK");

                HwsOsdItem item = dialog.Item;
                Assert.Equal(HwsOsdItemType.Image, item.type);
                Assert.Equal(200, item.zOrder);
                Assert.Equal("/tmp/logo.png", item.filePath);
                Assert.Equal(new[] { 5, 6, 64, 32 }, new[] { item.x, item.y, item.width, item.height });
                Assert.Equal(0.25f, item.opacity);
                Assert.Equal(0xFF000000u, item.backgroundColor);
                Assert.Equal(0, item.transparentBackground);
            }
        }

        [Fact]
        public void CropDialogShowsTheInitialRectangleAndReturnsTheEditedOneOnOk()
        {
            var init = new HwsCropRect { x = 10, y = 20, width = 0, height = -5 };
            using (var dialog = new CropDialog(init))
            {
                dialog.Show();
                // The zero width and negative height of init are shown as 640 and 480, while x and
                // y pass through unchanged.
                Assert.Equal(new decimal[] { 10, 20, 640, 480 }, new[] { "_x", "_y", "_w", "_h" }.Select(n => dialog.Field<NumericUpDown>(n).Value));
                dialog.Field<NumericUpDown>("_w").Value = 320;
                dialog.Press("OK");
                // Only the edited width differs from what was shown; the height is the displayed
                // 480, not init's -5.
                Assert.Equal(new HwsCropRect { x = 10, y = 20, width = 320, height = 480 }, dialog.Rect);
            }
            using (var dialog = new CropDialog(init))
            {
                dialog.Show();
                dialog.Field<NumericUpDown>("_w").Value = 320;
                dialog.Press("Cancel");
                // After Cancel the rectangle is init exactly, including its 0 width and -5 height,
                // not the 640 x 480 that was shown.
                Assert.Equal(init, dialog.Rect);
            }
        }
    }
}
