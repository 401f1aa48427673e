/*
 * The first step: asks whether to keep the profile folder and starts the uninstall by navigating
 * to UninstallingView with KeepProfile, which UninstallingViewModel reads on arrival.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using Prism.Navigation.Regions;

namespace Alnoto.Uninstaller.ViewModels
{
    public partial class ConfirmViewModel : ObservableObject
    {
        private readonly IRegionManager _regionManager;

        [ObservableProperty]
        private bool _keepProfile;

        public ConfirmViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        [RelayCommand]
        private void Uninstall()
        {
            var parameters = new NavigationParameters();
            parameters.Add("KeepProfile", KeepProfile);
            _regionManager.RequestNavigate("MainRegion", nameof(Views.UninstallingView), parameters);
        }
    }
}
