/*
 * The shell window: the MainRegion host, the notice host and the loading overlay.
 */
using System.Windows;
using Alnoto.ViewModels;

namespace Alnoto.Views;

public partial class MainWindow : Window
{
    public MainWindow(MainWindowViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        Loaded += (_, _) => viewModel.Start();
    }
}
