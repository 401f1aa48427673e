/*
 * Code-behind for the first step; App pairs it with ConfirmViewModel.
 */
using System.Windows.Controls;

namespace Alnoto.Uninstaller.Views
{
    public partial class ConfirmView : UserControl
    {
        public ConfirmView()
        {
            InitializeComponent();
        }
    }
}
