/*
 * Code-behind for the middle step; App pairs it with UninstallingViewModel.
 */
using System.Windows.Controls;

namespace Alnoto.Uninstaller.Views
{
    public partial class UninstallingView : UserControl
    {
        public UninstallingView()
        {
            InitializeComponent();
        }
    }
}
