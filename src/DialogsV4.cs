/*
 * Five modal WinForms dialogs gather capture and overlay settings, and each exposes its result
 * through a property that the caller reads after the dialog closes. The video dialog asks the
 * Native layer for devices and their capabilities. It keeps only the ones the demo can render and
 * fills the resolution, pixel format and frame rate combos in a cascade, each list narrowed by the
 * choices above it. A shared _updatingCombos flag stops code-driven refills from re-entering the
 * change handlers. The audio dialog lists input devices, and the OSD and crop dialogs turn their
 * numeric and color fields into HwsOsdItem or HwsCropRect values when OK is clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CS_TEST
{
    /// <summary>
    /// Config starts as the caller's value and is replaced in two cases: when a device default is
    /// forced, or when OK is clicked while the three combos match a capability.
    /// </summary>
    internal sealed class VideoSourceDialog : Form
    {
        /// <summary>
        /// Wraps one native capability with display strings; the combos hold these strings, so caps
        /// are matched back to combo entries by text equality.
        /// </summary>
        private sealed class CapItem
        {
            public HwsVideoFormat Cap;
            /// <summary>
            /// The result is truncated to an integer, so 30000/1001 shows as 29; a zero denominator
            /// yields 0 instead of a divide-by-zero error.
            /// </summary>
            public int Fps => Cap.fpsDen != 0 ? (int)(Cap.fpsNum / Cap.fpsDen) : 0;
            /// <summary>
            /// Gives text such as "1920 x 1080"; FillResolutionCombo rebuilds the same text from
            /// Config to preselect it, so the two formats must stay identical.
            /// </summary>
            public string Resolution => string.Format("{0} x {1}", Cap.width, Cap.height);
            public string Format => Cap.CapFormatName();
        }

        /// <summary>
        /// Capabilities with any other pixel format are dropped in LoadCapsForSelectedDevice and
        /// never reach any combo.
        /// </summary>
        private static bool IsDemoRenderablePixelFormat(HwsPixelFormat fmt)
        {
            return fmt == HwsPixelFormat.YUY2 ||
                   fmt == HwsPixelFormat.NV12 ||
                   fmt == HwsPixelFormat.RGB24 ||
                   fmt == HwsPixelFormat.RGB32 ||
                   fmt == HwsPixelFormat.MJPG;
        }

        public HwsVideoInputConfig Config { get; private set; }
        private readonly ComboBox _device = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _resolution = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _fps = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _format = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Label _info = new Label { BorderStyle = BorderStyle.FixedSingle, AutoEllipsis = true };
        private readonly List<CapItem> _caps = new List<CapItem>();

        /// <summary>
        /// When true, the next caps load overwrites Config with the first usable capability and
        /// then clears the flag. It is set by the constructor and by a user's device change.
        /// </summary>
        private bool _forceDeviceDefault;
        /// <summary>
        /// Raised while code changes combo items or selection, so the SelectedIndexChanged handlers
        /// return early instead of cascading into each other.
        /// </summary>
        private bool _updatingCombos;

        public VideoSourceDialog(HwsVideoInputConfig init)
        {
            Config = init;
            // A default is forced when the starting config is incomplete; for example, width 1920,
            // height 1080 and fps 0 forces the first capability.
            _forceDeviceDefault = !(Config.width > 0 && Config.height > 0 && Config.fps > 0) ||
                                  Config.pixelFormat == HwsPixelFormat.Unknown;
            Text = "Properties: Video Capture";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(650, 360);
            StartPosition = FormStartPosition.CenterParent;
            AddLabel("Video Capture Device", 20, 22, 155);
            _device.SetBounds(185, 18, 430, 25);
            Controls.Add(_device);

            var cfg = new Button { Text = "Configure Video", Left = 185, Top = 55, Width = 145, Height = 28 };
            var xb = new Button { Text = "Configure Crossbar", Left = 345, Top = 55, Width = 160, Height = 28 };
            // The combo index is passed as the native device index, which holds because
            // LoadDevices adds devices in enumeration order.
            cfg.Click += (_, __) => { if (_device.SelectedIndex >= 0) Native.HWS_ShowVideoDevicePropertyPage(Handle, _device.SelectedIndex); };
            xb.Click += (_, __) => { if (_device.SelectedIndex >= 0) Native.HWS_ShowVideoCrossbarPropertyPage(Handle, _device.SelectedIndex); };
            Controls.AddRange(new Control[] { cfg, xb });

            AddLabel("Resolution", 20, 106, 155);
            _resolution.SetBounds(185, 102, 190, 25);
            Controls.Add(_resolution);
            AddLabel("Frame Rate", 390, 106, 80);
            _fps.SetBounds(470, 102, 145, 25);
            Controls.Add(_fps);

            AddLabel("Pixel Format", 20, 146, 155);
            _format.SetBounds(185, 142, 190, 25);
            Controls.Add(_format);

            AddLabel("Selected Format", 20, 192, 155);
            _info.SetBounds(185, 188, 430, 95);
            Controls.Add(_info);
            var ok = new Button { Text = "OK", Left = 415, Top = 310, Width = 90, Height = 30, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Left = 525, Top = 310, Width = 90, Height = 30, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;

            // Device list is independent; resolution / fps / format cascade.
            Load += (_, __) => LoadDevices();
            // A user's device change forces the default, since the previous resolution and format
            // may not exist on the new device.
            _device.SelectedIndexChanged += (_, __) =>
            {
                if (_updatingCombos) return;
                _forceDeviceDefault = true;
                LoadCapsForSelectedDevice();
            };
            // Choosing a resolution rebuilds both dependent lists; the format list is rebuilt
            // first because the fps list filters on the selected format.
            _resolution.SelectedIndexChanged += (_, __) =>
            {
                if (_updatingCombos) return;
                RefillFpsAndFormat();
            };
            _fps.SelectedIndexChanged += (_, __) =>
            {
                if (_updatingCombos) return;
                UpdateInfo();
            };
            // A format change leaves the resolution alone and only narrows the rates.
            _format.SelectedIndexChanged += (_, __) =>
            {
                if (_updatingCombos) return;
                RefillFpsOnly();
                UpdateInfo();
            };
            // Apply runs before ShowDialog returns, so the caller sees the new Config. If no
            // capability matches, Config is left as it was, but the dialog still closes with OK.
            ok.Click += (_, __) => Apply();
        }

        private void AddLabel(string text, int left, int top, int width)
        {
            Controls.Add(new Label { Text = text, Left = left, Top = top, Width = width, Height = 22 });
        }

        private void LoadDevices()
        {
            // Refreshing first means the count and the per-index info come from the current
            // enumeration.
            Native.HWS_RefreshDeviceList();
            _device.Items.Clear();
            int n = Native.HWS_GetVideoDeviceCount();
            for (int i = 0; i < n; ++i)
            {
                HwsDeviceInfo di;
                Native.HWS_GetVideoDeviceInfo(i, out di);
                _device.Items.Add(string.Format("{0}: {1}", i, di.Name));
            }
            if (_device.Items.Count > 0)
            {
                // This selection is not a user's pick, so the constructor's choice of default stands.
                _updatingCombos = true;
                // Clamps the stored index into range: deviceIndex 5 with three devices selects 2,
                // and -1 selects 0.
                _device.SelectedIndex = Math.Min(Math.Max(Config.deviceIndex, 0), _device.Items.Count - 1);
                _updatingCombos = false;
                // This is called explicitly because the guarded selection above did not run the
                // device handler.
                LoadCapsForSelectedDevice();
            }
        }

        private void LoadCapsForSelectedDevice()
        {
            _caps.Clear();
            // With no selection (-1), device 0 is queried instead of passing a negative index.
            int dev = Math.Max(0, _device.SelectedIndex);
            int count = Native.HWS_GetVideoCapabilityCount(dev);
            for (int i = 0; i < count; ++i)
            {
                HwsVideoFormat f;
                // A capability is kept only if the native call returned 0, both dimensions are
                // positive and the pixel format is one the demo can render.
                if (Native.HWS_GetVideoCapability(dev, i, out f) == 0 &&
                    f.width > 0 && f.height > 0 && f.pixelFormat != HwsPixelFormat.Unknown &&
                    IsDemoRenderablePixelFormat(f.pixelFormat))
                {
                    _caps.Add(new CapItem { Cap = f });
                }
            }
            // The default goes into Config before the combos are filled, so the preselection below
            // picks the first capability's values. Clearing the flag afterwards lets later reloads
            // keep the user's choices.
            if (_forceDeviceDefault)
            {
                ApplyFirstCapToConfig();
                _forceDeviceDefault = false;
            }
            FillResolutionCombo();
        }

        private void ApplyFirstCapToConfig()
        {
            // With no usable capabilities, Config keeps its previous values, although the caller
            // still clears the force flag.
            if (_caps.Count == 0) return;
            CapItem first = _caps[0];
            // A capability without a usable rate falls back to 30 fps. Color space and range are
            // always Auto, and four buffers are requested, the same as in Apply.
            Config = new HwsVideoInputConfig
            {
                deviceIndex = Math.Max(0, _device.SelectedIndex),
                width = first.Cap.width,
                height = first.Cap.height,
                fps = first.Fps > 0 ? first.Fps : 30,
                pixelFormat = first.Cap.pixelFormat,
                colorSpace = HwsColorSpace.Auto,
                colorRange = HwsColorRange.Auto,
                bufferCount = 4
            };
        }

        private void FillResolutionCombo()
        {
            // An unset width gives an empty target, which no entry matches, so the first
            // resolution is chosen.
            string wantRes = Config.width > 0 ? (Config.width + " x " + Config.height) : string.Empty;
            _updatingCombos = true;
            try
            {
                _resolution.Items.Clear();
                var set = new HashSet<string>();
                // The HashSet removes duplicates while keeping first-seen order; one resolution
                // usually appears once per format and rate.
                foreach (CapItem c in _caps) if (set.Add(c.Resolution)) _resolution.Items.Add(c.Resolution);
                // When the device offers no usable capabilities nothing is selected, and the refill
                // below empties the fps and format combos and the info box.
                int idx = _resolution.Items.IndexOf(wantRes);
                // Falls back to the first resolution when the configured one is not offered.
                if (_resolution.Items.Count > 0) _resolution.SelectedIndex = idx >= 0 ? idx : 0;
            }
            finally
            {
                _updatingCombos = false;
            }
            // Runs after the guard is lowered, and runs even when nothing is selected, so the
            // dependent combos and the info box get cleared.
            RefillFpsAndFormat();
        }

        private void RefillFpsAndFormat()
        {
            RefillFormatOnly();
            RefillFpsOnly();
            UpdateInfo();
        }

        private void RefillFormatOnly()
        {
            // With no resolution selected, the empty string matches no capability and the format
            // list stays empty.
            string res = _resolution.SelectedItem as string ?? string.Empty;
            // Preselection works only when FormatName yields the same text as CapFormatName;
            // otherwise the first listed format is chosen.
            string wantFmt = Config.pixelFormat.FormatName();
            _updatingCombos = true;
            try
            {
                _format.Items.Clear();
                var set = new HashSet<string>();
                foreach (CapItem c in _caps)
                {
                    if (c.Resolution != res) continue;
                    if (set.Add(c.Format)) _format.Items.Add(c.Format);
                }
                // Returning inside try still runs finally, so the guard is cleared and the combo
                // is left empty with no selection.
                if (_format.Items.Count == 0) return;
                int idx = _format.Items.IndexOf(wantFmt);
                _format.SelectedIndex = idx >= 0 ? idx : 0;
            }
            finally
            {
                _updatingCombos = false;
            }
        }

        private void RefillFpsOnly()
        {
            string res = _resolution.SelectedItem as string ?? string.Empty;
            string fmt = _format.SelectedItem as string ?? string.Empty;
            // The target rate comes from Config, not from the current fps pick, so after a format
            // change the rate returns to Config.fps or to the first rate listed.
            int wantFps = Config.fps;
            _updatingCombos = true;
            try
            {
                _fps.Items.Clear();
                var set = new HashSet<int>();
                foreach (CapItem c in _caps)
                {
                    // Rates are added as boxed ints, and IndexOf below finds wantFps because boxed
                    // Int32 compares by value.
                    if (c.Resolution != res || c.Format != fmt) continue;
                    if (set.Add(c.Fps)) _fps.Items.Add(c.Fps);
                }
                // If no capability matches both resolution and format, every rate for the
                // resolution is listed. SelectedCap may then find nothing, which blanks the info
                // box and makes Apply do nothing.
                if (_fps.Items.Count == 0)
                {
                    foreach (CapItem c in _caps)
                    {
                        if (c.Resolution != res) continue;
                        if (set.Add(c.Fps)) _fps.Items.Add(c.Fps);
                    }
                }
                if (_fps.Items.Count == 0) return;
                int idx = _fps.Items.IndexOf(wantFps);
                _fps.SelectedIndex = idx >= 0 ? idx : 0;
            }
            finally
            {
                _updatingCombos = false;
            }
        }

        /// <summary>
        /// Returns the first capability whose resolution, truncated rate and format text all match
        /// the combos, or null. For example, 30000/1000 and 30/1 both read 30, and the earlier one
        /// wins.
        /// </summary>
        private CapItem SelectedCap()
        {
            string res = _resolution.SelectedItem as string ?? string.Empty;
            // Reads 0 when no rate is selected, which matches only capabilities whose rate is
            // unusable.
            int fps = _fps.SelectedItem is int fpsValue ? fpsValue : 0;
            string fmt = _format.SelectedItem as string ?? string.Empty;
            foreach (CapItem c in _caps)
                if (c.Resolution == res && c.Fps == fps && c.Format == fmt) return c;
            return null;
        }

        private void UpdateInfo()
        {
            CapItem cap = SelectedCap();
            if (cap == null) { _info.Text = string.Empty; return; }
            // Shows the combo's device index, which can differ from Config.deviceIndex until Apply
            // runs.
            _info.Text = $"Device: {_device.SelectedIndex}\r\nResolution: {cap.Cap.width} x {cap.Cap.height}\r\nFrame Rate: {cap.Fps} fps\r\nPixel Format: {cap.Format}";
        }

        private void Apply()
        {
            CapItem cap = SelectedCap();
            if (cap == null) return;
            // The new config is built from the matched capability, with the same 30 fps fallback
            // and fixed color, range and buffer settings as ApplyFirstCapToConfig.
            Config = new HwsVideoInputConfig
            {
                deviceIndex = Math.Max(0, _device.SelectedIndex),
                width = cap.Cap.width,
                height = cap.Cap.height,
                fps = cap.Fps > 0 ? cap.Fps : 30,
                pixelFormat = cap.Cap.pixelFormat,
                colorSpace = HwsColorSpace.Auto,
                colorRange = HwsColorRange.Auto,
                bufferCount = 4
            };
        }
    }

    internal sealed class AudioSourceDialog : Form
    {
        /// <summary>
        /// Reads -1 when the list is empty or nothing is selected.
        /// </summary>
        public int DeviceIndex => _device.SelectedIndex;
        private readonly ComboBox _device = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public AudioSourceDialog()
        {
            Text = "Properties: Audio Input Capture";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(640, 150);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = "Audio Input Device", Left = 20, Top = 24, Width = 160 });
            Controls.Add(_device);
            _device.SetBounds(190, 20, 410, 25);
            var ok = new Button { Text = "OK", Left = 410, Top = 85, Width = 90, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Left = 510, Top = 85, Width = 90, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            Load += (_, __) =>
            {
                Native.HWS_RefreshDeviceList();
                // The device count is re-read from Native on every pass through the loop.
                for (int i = 0; i < Native.HWS_GetAudioInputDeviceCount(); ++i)
                {
                    HwsDeviceInfo d; Native.HWS_GetAudioInputDeviceInfo(i, out d);
                    _device.Items.Add(string.Format("{0}: {1}", i, d.Name));
                }
                // Always starts on the first device; this dialog takes no initial index.
                if (_device.Items.Count > 0) _device.SelectedIndex = 0;
            };
        }
    }

    internal sealed class TextOsdDialog : Form
    {
        public HwsOsdItem Item { get; private set; }
        private readonly TextBox _text = new TextBox { Text = "hwscapture OSD" };
        /// <summary>
        /// The argument order here is (min, max, value), unlike the (value, min, max) order of
        /// ImageOsdDialog's Num.
        /// </summary>
        private readonly NumericUpDown _x = Num(0, 10000, 20);
        private readonly NumericUpDown _y = Num(0, 10000, 20);
        private readonly NumericUpDown _w = Num(1, 10000, 520);
        private readonly NumericUpDown _h = Num(1, 10000, 60);
        private readonly NumericUpDown _fontSize = Num(8, 200, 28);
        /// <summary>
        /// Holds a percentage from 0 to 100; Apply divides by 100, so 90 becomes 0.9f.
        /// </summary>
        private readonly NumericUpDown _opacity = Num(0, 100, 90);
        private readonly ComboBox _fontName = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
        private readonly CheckBox _transparent = new CheckBox { Text = "Transparent Background", AutoSize = true };
        private Color _textColor = Color.White;
        /// <summary>
        /// The default background is black at alpha 128.
        /// </summary>
        private Color _bgColor = Color.FromArgb(128, 0, 0, 0);
        public TextOsdDialog()
        {
            Text = "Add Text OSD"; FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = false; MinimizeBox = false; ClientSize = new Size(620, 330); StartPosition = FormStartPosition.CenterParent;
            AddLabel("Text", 20, 22, 95); _text.SetBounds(125, 18, 360, 24); Controls.Add(_text);
            AddLabel("X", 20, 70, 30); _x.SetBounds(55, 66, 80, 24); Controls.Add(_x);
            AddLabel("Y", 150, 70, 30); _y.SetBounds(185, 66, 80, 24); Controls.Add(_y);
            AddLabel("Width", 20, 110, 55); _w.SetBounds(80, 106, 80, 24); Controls.Add(_w);
            AddLabel("Height", 180, 110, 60); _h.SetBounds(245, 106, 80, 24); Controls.Add(_h);
            AddLabel("Opacity", 20, 145, 120); _opacity.SetBounds(145, 141, 80, 24); Controls.Add(_opacity);
            AddLabel("Font", 20, 180, 95); _fontName.SetBounds(125, 176, 180, 28); _fontName.Items.AddRange(new object[] { "Microsoft YaHei", "Arial", "Tahoma", "Consolas", "SimSun" }); _fontName.Text = "Microsoft YaHei"; Controls.Add(_fontName);
            AddLabel("Size", 320, 180, 35); _fontSize.SetBounds(360, 176, 55, 24); Controls.Add(_fontSize);
            // The lambda passes the field itself by ref, so PickColor writes straight into
            // _textColor.
            var tc = new Button { Text = "Text Color", Left = 430, Top = 176, Width = 105, Height = 28 }; tc.Click += (_, __) => PickColor(ref _textColor); Controls.Add(tc);
            var bc = new Button { Text = "Background Color", Left = 125, Top = 212, Width = 135, Height = 28 }; bc.Click += (_, __) => PickColor(ref _bgColor); Controls.Add(bc);
            _transparent.SetBounds(280, 216, 200, 24); Controls.Add(_transparent);
            var ok = new Button { Text = "OK", Left = 395, Top = 280, Width = 90, Height = 30, DialogResult = DialogResult.OK }; var cancel = new Button { Text = "Cancel", Left = 500, Top = 280, Width = 90, Height = 30, DialogResult = DialogResult.Cancel }; Controls.AddRange(new Control[] { ok, cancel }); AcceptButton = ok; CancelButton = cancel; ok.Click += (_, __) => Apply();
        }
        private void AddLabel(string text, int left, int top, int width) => Controls.Add(new Label { Text = text, Left = left, Top = top, Width = width, Height = 22 });
        private static NumericUpDown Num(int min, int max, int val) => new NumericUpDown { Minimum = min, Maximum = max, Value = val };
        private void PickColor(ref Color color)
        {
            // Cancelling the color picker leaves the passed color unchanged.
            using (var d = new ColorDialog { Color = color, FullOpen = true })
                if (d.ShowDialog(this) == DialogResult.OK) color = d.Color;
        }
        /// <summary>
        /// Packs the color as 0xAARRGGBB; for example, the default background (128, 0, 0, 0)
        /// becomes 0x80000000 and opaque white becomes 0xFFFFFFFF.
        /// </summary>
        private static uint ToArgb(Color c) { return ((uint)c.A << 24) | ((uint)c.R << 16) | ((uint)c.G << 8) | c.B; }
        /// <summary>
        /// Only the OK click builds Item, so after Cancel Item keeps its default value.
        /// </summary>
        private void Apply()
        {
            // The text item uses z-order 100 and an empty file path, and falls back to a fixed
            // font name when the font box is blank or whitespace.
            Item = new HwsOsdItem
            {
                id = 0,
                enable = 1,
                type = HwsOsdItemType.Text,
                zOrder = 100,
                x = (int)_x.Value,
                y = (int)_y.Value,
                width = (int)_w.Value,
                height = (int)_h.Value,
                opacity = (float)_opacity.Value / 100.0f,
                color = ToArgb(_textColor),
                backgroundColor = ToArgb(_bgColor),
                transparentBackground = _transparent.Checked ? 1 : 0,
                fontSize = (int)_fontSize.Value,
                text = _text.Text,
                fontName = string.IsNullOrWhiteSpace(_fontName.Text) ? "Microsoft YaHei" : _fontName.Text,
                filePath = string.Empty
            };
        }
    }

    internal sealed class ImageOsdDialog : Form
    {
        public HwsOsdItem Item { get; private set; }
        private readonly TextBox _path = new TextBox();
        /// <summary>
        /// Opacity is called as Num(90, 0, 100), giving value 90 within 0 to 100; the other four
        /// fields use the default range 0 to 10000.
        /// </summary>
        private readonly NumericUpDown _x = Num(20), _y = Num(20), _w = Num(320), _h = Num(180), _opacity = Num(90, 0, 100);
        /// <summary>
        /// Checked by default, so unless the user unchecks it the item is sent with
        /// transparentBackground 1 and the key color, which starts as black.
        /// </summary>
        private readonly CheckBox _transparent = new CheckBox { Text = "Transparent Background Color", AutoSize = true, Checked = true };
        private Color _keyColor = Color.Black;
        public ImageOsdDialog()
        {
            Text = "Add Image OSD"; FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = false; MinimizeBox = false; ClientSize = new Size(620, 330); StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = "Image File", Left = 20, Top = 22, Width = 95 }); _path.SetBounds(125, 18, 360, 24); Controls.Add(_path);
            var browse = new Button { Text = "Browse...", Left = 495, Top = 17, Width = 90, Height = 26 }; Controls.Add(browse); browse.Click += (_, __) => Browse();
            AddRow("X", _x, 66, 55); AddRow("Y", _y, 66, 185); AddRow("Width", _w, 106, 80); AddRow("Height", _h, 106, 245);
            Controls.Add(new Label { Text = "Opacity", Left = 20, Top = 145, Width = 120 }); _opacity.SetBounds(145, 141, 80, 24); Controls.Add(_opacity);
            _transparent.SetBounds(125, 176, 230, 24); Controls.Add(_transparent);
            var keyColor = new Button { Text = "Choose Key Color", Left = 370, Top = 172, Width = 135, Height = 28 };
            // Same pattern as PickColor in TextOsdDialog: the key color changes only when the
            // picker returns OK.
            keyColor.Click += (_, __) => { using (var d = new ColorDialog { Color = _keyColor, FullOpen = true }) if (d.ShowDialog(this) == DialogResult.OK) _keyColor = d.Color; };
            Controls.Add(keyColor);
            var ok = new Button { Text = "OK", Left = 395, Top = 250, Width = 90, Height = 30, DialogResult = DialogResult.OK }; var cancel = new Button { Text = "Cancel", Left = 500, Top = 250, Width = 90, Height = 30, DialogResult = DialogResult.Cancel }; Controls.AddRange(new Control[] { ok, cancel }); AcceptButton = ok; CancelButton = cancel; ok.Click += (_, __) => Apply();
        }
        private void Browse()
        {
            // The path box gets the chosen file; its text can also be typed directly and is passed
            // on as typed.
            using (var d = new OpenFileDialog { Filter = "Image Files|*.bmp;*.png;*.jpg;*.jpeg|All Files|*.*" })
                if (d.ShowDialog(this) == DialogResult.OK) _path.Text = d.FileName;
        }
        /// <summary>
        /// The label sits 60 pixels left of its control and 4 pixels lower, so it lines up with the
        /// control's text.
        /// </summary>
        private void AddRow(string label, Control c, int top, int left) { Controls.Add(new Label { Text = label, Left = left - 60, Top = top + 4, Width = 55 }); c.SetBounds(left, top, 80, 24); Controls.Add(c); }
        private static NumericUpDown Num(int val, int min = 0, int max = 10000) { return new NumericUpDown { Minimum = min, Maximum = max, Value = val }; }
        private static uint ToArgb(Color c) { return ((uint)c.A << 24) | ((uint)c.R << 16) | ((uint)c.G << 8) | c.B; }
        private void Apply()
        {
            // The image item uses z-order 200, above the text dialog's 100. Its color is fixed at
            // opaque white, and the key color goes into backgroundColor.
            Item = new HwsOsdItem
            {
                id = 0,
                enable = 1,
                type = HwsOsdItemType.Image,
                zOrder = 200,
                x = (int)_x.Value,
                y = (int)_y.Value,
                width = (int)_w.Value,
                height = (int)_h.Value,
                opacity = (float)_opacity.Value / 100.0f,
                color = 0xffffffff,
                backgroundColor = ToArgb(_keyColor),
                transparentBackground = _transparent.Checked ? 1 : 0,
                fontSize = 0,
                text = string.Empty,
                fontName = string.Empty,
                filePath = _path.Text
            };
        }
    }

    internal sealed class CropDialog : Form
    {
        public HwsCropRect Rect { get; private set; }
        private readonly NumericUpDown _x = Num(0), _y = Num(0), _w = Num(640), _h = Num(480);
        public CropDialog(HwsCropRect init)
        {
            Rect = init; Text = "Add Video Crop"; FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = false; MinimizeBox = false; ClientSize = new Size(320, 260); StartPosition = FormStartPosition.CenterParent;
            // A non-positive width or height falls back to 640 by 480. init.x and init.y are
            // assigned directly, so they must lie within 0 to 10000 or the NumericUpDown setter
            // throws.
            _x.Value = init.x; _y.Value = init.y; _w.Value = init.width > 0 ? init.width : 640; _h.Value = init.height > 0 ? init.height : 480;
            AddRow("Left", _x, 22); AddRow("Top", _y, 57); AddRow("Width", _w, 92); AddRow("Height", _h, 127);
            var ok = new Button { Text = "OK", Left = 95, Top = 178, Width = 80, Height = 28, DialogResult = DialogResult.OK }; var cancel = new Button { Text = "Cancel", Left = 190, Top = 178, Width = 80, Height = 28, DialogResult = DialogResult.Cancel }; Controls.AddRange(new Control[] { ok, cancel }); AcceptButton = ok; CancelButton = cancel;
            // Rect is replaced only on OK; after Cancel it still holds init.
            ok.Click += (_, __) => Rect = new HwsCropRect { x = (int)_x.Value, y = (int)_y.Value, width = (int)_w.Value, height = (int)_h.Value };
        }
        private void AddRow(string label, Control c, int top) { Controls.Add(new Label { Text = label, Left = 25, Top = top + 4, Width = 90 }); c.SetBounds(120, top, 100, 24); Controls.Add(c); }
        /// <summary>
        /// The range 0 to 10000 lets a width or height of 0 reach Rect if the user enters it, even
        /// though a zero init falls back to defaults.
        /// </summary>
        private static NumericUpDown Num(int val) { return new NumericUpDown { Minimum = 0, Maximum = 10000, Value = val }; }
    }
}
