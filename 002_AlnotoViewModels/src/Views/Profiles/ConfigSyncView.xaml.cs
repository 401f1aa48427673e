/*
 * The profile sync screen: the local and cloud profiles side by side with a status each, and an
 * upload and a download button per row.
 */
using System.Windows.Controls;

namespace Alnoto.Views.Profiles;

public partial class ConfigSyncView : UserControl
{
    public ConfigSyncView()
    {
        InitializeComponent();
    }
}
