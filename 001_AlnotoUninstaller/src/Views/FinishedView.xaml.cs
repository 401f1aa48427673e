/*
 * Registered for navigation without a view model, so its close handler sits here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alnoto.Uninstaller.Views
{
    /// <summary>The last step: closing it ends the uninstaller.</summary>
    public partial class FinishedView : UserControl
    {
        public FinishedView()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Shutdown ends the whole application, not just this view.
            Application.Current.Shutdown();
        }
    }
}
