/*
 * Shell window that App.CreateShell resolves from the container and shows.
 */
using System.Windows;

namespace Alnoto.Uninstaller.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
