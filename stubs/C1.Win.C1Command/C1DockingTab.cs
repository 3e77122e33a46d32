// Stand-in for the outside command/menu/toolbar/tab library that C1.Win.FlexPivot uses,
// written from its callers: the tab control and its pages.
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    /// <summary>A TabControl holding C1DockingTabPage pages.</summary>
    public class C1DockingTab : TabControl, ISupportInitialize
    {
        public bool TabsShowFocusCues { get; set; } = true;

        public int TabsSpacing { get; set; }

        public TabStyleEnum TabStyle { get; set; }

        /// <summary>Colours the tabs and their pages from a theme object; null resets them.</summary>
        public void ThemeChanged(object theme)
        {
            C1.Win.Themes.Theme.ApplyToStandIn(this, theme);
            foreach (TabPage page in TabPages) C1.Win.Themes.Theme.ApplyToStandIn(page, theme);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>A page of a C1DockingTab.</summary>
    [ToolboxItem(false)]
    public class C1DockingTabPage : TabPage
    {
    }
}
