using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The dialogs share one WinForms display, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CS_TEST
{
    /// <summary>
    /// Reaches the controls of a shown dialog: its private fields by name, its buttons by caption.
    /// </summary>
    internal static class DialogDriver
    {
        public static T Field<T>(this Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Press(this Form form, string caption)
        {
            form.Controls.OfType<Button>().Single(b => b.Text == caption).PerformClick();
        }
    }
}
