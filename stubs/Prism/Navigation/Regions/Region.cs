/*
 * Stand-in for Prism's regions (Prism is not served here): a named place in a window, here a
 * ContentControl, that shows one view at a time and navigates by the name a view was registered
 * under (RegisterForNavigation), calling the views and view models that take part.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;

namespace Prism.Navigation.Regions
{
    public interface IRegion
    {
        IEnumerable<object> ActiveViews { get; }

        void RequestNavigate(string target, NavigationParameters navigationParameters = null);
    }

    public class Region : IRegion
    {
        private readonly ContentControl _host;
        private readonly List<(string Target, object View)> _views = new();

        public Region(ContentControl host)
        {
            _host = host;
        }

        public IEnumerable<object> ActiveViews => _host.Content is { } view ? new[] { view } : Array.Empty<object>();

        /// <summary>
        /// Shows the view registered under target: an earlier one of that name is shown again unless
        /// it or its view model declines through IsNavigationTarget, else a new one comes from the
        /// container with its view model as DataContext. The view leaving hears OnNavigatedFrom, the
        /// one arriving OnNavigatedTo, both with the parameters.
        /// </summary>
        public void RequestNavigate(string target, NavigationParameters navigationParameters = null)
        {
            var context = new NavigationContext(navigationParameters);

            var view = _views.Where(entry => entry.Target == target)
                .Select(entry => entry.View)
                .FirstOrDefault(candidate => Participants(candidate).All(aware => aware.IsNavigationTarget(context)));

            if (view == null)
            {
                // As in Prism, a name that nothing is registered under navigates nowhere.
                view = ContainerLocator.Container.Resolve(typeof(object), target);
                if (view == null)
                {
                    return;
                }
                _views.Add((target, view));
            }

            foreach (var active in ActiveViews.ToList())
            {
                foreach (var aware in Participants(active))
                {
                    aware.OnNavigatedFrom(context);
                }
            }

            _host.Content = view;

            foreach (var aware in Participants(view))
            {
                aware.OnNavigatedTo(context);
            }
        }

        private static IEnumerable<IRegionAware> Participants(object view)
        {
            if (view is IRegionAware aware)
            {
                yield return aware;
            }

            if (view is FrameworkElement { DataContext: IRegionAware model } && !ReferenceEquals(model, view))
            {
                yield return model;
            }
        }
    }
}
