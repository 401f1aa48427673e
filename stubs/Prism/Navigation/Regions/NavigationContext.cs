/*
 * Stand-in for Prism's region navigation callbacks (Prism is not served here): the context handed
 * to a view or view model on navigation, and the interfaces through which it takes part.
 */
namespace Prism.Navigation.Regions
{
    public class NavigationContext
    {
        public NavigationContext(NavigationParameters parameters)
        {
            Parameters = parameters ?? new NavigationParameters();
        }

        public NavigationParameters Parameters { get; }
    }

    public interface IRegionAware
    {
        /// <summary>Whether this existing view may be shown again; false makes a fresh one.</summary>
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public interface INavigationAware : IRegionAware
    {
    }
}
