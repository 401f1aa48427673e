/*
 * The home screen: the connected devices.
 */
using System.Windows.Controls;

namespace Alnoto.Views.Configs;

public partial class ConfigView : UserControl
{
    public ConfigView()
    {
        InitializeComponent();
    }
}
