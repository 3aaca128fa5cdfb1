/*
 * Runs one of five dialogs chosen by the first argument and prints the result as name=value lines.
 * The video and crop dialogs are seeded from the numeric arguments that follow. Each case pairs
 * the dialog with a print closure that reads the dialog's result property, and that closure runs
 * only after ShowDialog returns. A missing or unknown first argument prints the usage line and
 * returns 2; otherwise the exit code is 0, whichever button closed the dialog.
 */
using System;
using System.Windows.Forms;

namespace CS_TEST
{
    /// <summary>
    /// Plays the part of the capture program: opens one dialog, then prints the DialogResult and
    /// what the dialog returns, one name=value a line.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// WinForms dialogs need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            Form dialog;
            Action print;
            switch (args.Length > 0 ? args[0] : string.Empty)
            {
                case "video":
                    // Missing trailing arguments become 0 and Unknown. A format name is matched
                    // ignoring case, so "nv12" gives NV12, and a name the enum does not have makes
                    // Enum.Parse throw.
                    var video = new VideoSourceDialog(new HwsVideoInputConfig
                    {
                        deviceIndex = Arg(args, 1),
                        width = Arg(args, 2),
                        height = Arg(args, 3),
                        fps = Arg(args, 4),
                        pixelFormat = args.Length > 5 ? (HwsPixelFormat)Enum.Parse(typeof(HwsPixelFormat), args[5], true) : HwsPixelFormat.Unknown
                    });
                    dialog = video; print = () => PrintFields(video.Config); break;
                case "audio":
                    var audio = new AudioSourceDialog();
                    dialog = audio; print = () => Console.WriteLine("DeviceIndex=" + audio.DeviceIndex); break;
                case "text":
                    var text = new TextOsdDialog();
                    dialog = text; print = () => PrintFields(text.Item); break;
                case "image":
                    var image = new ImageOsdDialog();
                    dialog = image; print = () => PrintFields(image.Item); break;
                case "crop":
                    var crop = new CropDialog(new HwsCropRect { x = Arg(args, 1), y = Arg(args, 2), width = Arg(args, 3), height = Arg(args, 4) });
                    dialog = crop; print = () => PrintFields(crop.Rect); break;
                default:
                    Console.Error.WriteLine("usage: Example.exe video [device width height fps format] | audio | text | image | crop [x y width height]");
                    return 2;
            }
            // print runs inside the using block so the result properties are read before the
            // dialog is disposed.
            using (dialog)
            {
                Console.WriteLine("DialogResult=" + dialog.ShowDialog());
                print();
            }
            return 0;
        }

        /// <summary>
        /// Non-numeric text makes int.Parse throw rather than fall back to 0.
        /// </summary>
        private static int Arg(string[] args, int i) => args.Length > i ? int.Parse(args[i]) : 0;

        /// <summary>
        /// The uint fields are colours packed as 0xAARRGGBB, so they are printed as hex.
        /// </summary>
        private static void PrintFields(object value)
        {
            foreach (var field in value.GetType().GetFields())
            {
                object v = field.GetValue(value);
                Console.WriteLine("{0}={1}", field.Name, v is uint ? string.Format("0x{0:X8}", v) : v);
            }
        }
    }
}
