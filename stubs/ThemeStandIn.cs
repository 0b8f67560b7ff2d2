// Stand-in for a DockPanelSuite theme package (none is served): DockContent.Show needs a theme other
// than the library's internal default, so this one borrows the default theme's factories.
using WeifenLuo.WinFormsUI.Docking;

namespace WelneZa
{
    public class ThemeStandIn : ThemeBase
    {
        public ThemeStandIn()
        {
            var from = new DockPanel().Theme.Extender;
            Extender.AutoHideStripFactory = from.AutoHideStripFactory;
            Extender.AutoHideWindowFactory = from.AutoHideWindowFactory;
            Extender.DockIndicatorFactory = from.DockIndicatorFactory;
            Extender.DockOutlineFactory = from.DockOutlineFactory;
            Extender.DockPaneCaptionFactory = from.DockPaneCaptionFactory;
            Extender.DockPaneFactory = from.DockPaneFactory;
            Extender.DockPaneSplitterControlFactory = from.DockPaneSplitterControlFactory;
            Extender.DockPaneStripFactory = from.DockPaneStripFactory;
            Extender.DockWindowFactory = from.DockWindowFactory;
            Extender.PanelIndicatorFactory = from.PanelIndicatorFactory;
            Extender.FloatWindowFactory = from.FloatWindowFactory;
            Extender.PaneIndicatorFactory = from.PaneIndicatorFactory;
            Extender.WindowSplitterControlFactory = from.WindowSplitterControlFactory;
        }
    }
}
