/*
 * The dialog ModalService opens as "ModalView": a title, a message, and confirm and cancel buttons.
 */
using System.Windows.Controls;

namespace Alnoto.Views.Dialogs;

public partial class ModalView : UserControl
{
    public ModalView()
    {
        InitializeComponent();
    }
}
