/*
 * The "ConfigRenameView" dialog: a profile name to edit, with confirm and cancel buttons.
 */
using System.Windows.Controls;

namespace Alnoto.Views.Dialogs;

public partial class ConfigRenameView : UserControl
{
    public ConfigRenameView()
    {
        InitializeComponent();
    }
}
