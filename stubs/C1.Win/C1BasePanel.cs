// Stand-in for the outside base panel that the pivot pages derive from, and the theme-control
// contract; written from their callers in C1.Win.FlexPivot.
using System.Windows.Forms;

namespace C1.Win
{
    /// <summary>
    /// A control that can take a theme object: null resets it to its own defaults.
    /// </summary>
    public interface IC1ThemeControl
    {
        void ThemeChanged(object newTheme);
    }

    /// <summary>
    /// The base of the pivot pages: a plain user control.
    /// </summary>
    public class C1BasePanel : UserControl
    {
    }
}
