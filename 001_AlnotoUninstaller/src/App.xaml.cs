/*
 * Starts the uninstaller: registers its three steps for navigation, shows the shell and opens
 * its MainRegion on ConfirmView, which goes on to UninstallingView and then FinishedView.
 */
using System.Windows;
using Alnoto.Uninstaller.ViewModels;
using Alnoto.Uninstaller.Views;
using Prism;
using Prism.Ioc;
using Prism.Navigation.Regions;

namespace Alnoto.Uninstaller
{
    public partial class App : PrismApplication
    {
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<ConfirmView, ConfirmViewModel>();
            containerRegistry.RegisterForNavigation<UninstallingView, UninstallingViewModel>();
            containerRegistry.RegisterForNavigation<FinishedView>();
        }

        protected override Window CreateShell()
        {
            return Container.Resolve<MainWindow>();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            Container.Resolve<IRegionManager>().RequestNavigate("MainRegion", nameof(ConfirmView));
        }
    }
}
