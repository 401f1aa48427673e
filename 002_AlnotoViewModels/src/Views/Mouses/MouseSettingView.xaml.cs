/*
 * The mouse settings screen: profile, DPI stages, option lists, sensor switches, save and reset.
 */
using System.Windows.Controls;

namespace Alnoto.Views.Mouses;

public partial class MouseSettingView : UserControl
{
    public MouseSettingView()
    {
        InitializeComponent();
    }
}
