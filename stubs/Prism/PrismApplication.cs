/*
 * Stand-in for Prism's application base (Prism is not served here): on start it builds the
 * container from RegisterTypes, creates the shell with CreateShell, makes it the main window and
 * shows it in OnInitialized, where an application adds its first navigation.
 */
using System.Windows;
using Prism.Ioc;
using Prism.Navigation.Regions;

namespace Prism
{
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container => ContainerLocator.Container;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var container = new ContainerExtension();
            RegisterRequiredTypes(container);
            RegisterTypes(container);
            container.FinalizeExtension();
            ContainerLocator.Container = container;

            MainWindow = CreateShell();
            OnInitialized();
        }

        /// <summary>The services Prism itself offers to view models.</summary>
        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IRegionManager, RegionManager>();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract Window CreateShell();

        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}
