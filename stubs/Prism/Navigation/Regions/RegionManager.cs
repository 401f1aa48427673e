/*
 * Stand-in for Prism's region manager (Prism is not served here): the regions of the shell by
 * name, navigation in them, and the attached RegionName that makes a ContentControl a region
 * (xmlns:prism="http://prismlibrary.com/", prism:RegionManager.RegionName="MainRegion").
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Prism.Ioc;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Navigation.Regions")]

namespace Prism.Navigation.Regions
{
    public interface IRegionManager
    {
        IReadOnlyDictionary<string, IRegion> Regions { get; }

        void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters = null);
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        private readonly Dictionary<string, IRegion> _regions = new();

        public IReadOnlyDictionary<string, IRegion> Regions => _regions;

        public static string GetRegionName(DependencyObject element) => (string)element.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject element, string value) => element.SetValue(RegionNameProperty, value);

        public void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters = null)
        {
            _regions[regionName].RequestNavigate(target, navigationParameters);
        }

        /// <summary>
        /// Adds the ContentControl as a region of the application's region manager; without a
        /// container (the designer) nothing is added.
        /// </summary>
        private static void OnRegionNameChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (element is ContentControl host && e.NewValue is string name
                && ContainerLocator.Container?.Resolve(typeof(IRegionManager)) is RegionManager manager)
            {
                manager._regions[name] = new Region(host);
            }
        }
    }
}
