// Stand-in for the DMSkin.WPF skin library (not served by any registry): only the window base
// class that MainWindow derives from, as a plain WPF Window with no skin.
using System.Windows;

namespace DMSkin.WPF
{
    public class DMSkinSimpleWindow : Window
    {
    }
}
