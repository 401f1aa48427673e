/*
 * The home screen: lists the connected devices passed in as DeviceCollection, and opens the
 * chosen one's screen, GamepadConfigView for a gamepad and MouseSettingView for a mouse.
 */
using System.Collections.ObjectModel;
using Alnoto.Shared.Models.Devices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using Prism.Navigation.Regions;

namespace Alnoto.ViewModels.Configs;

public partial class ConfigViewModel(IRegionManager regionManager) : ObservableObject, INavigationAware
{
    [ObservableProperty]
    private ObservableCollection<DeviceModel>? _devices;

    [RelayCommand]
    private void SelectDevice(DeviceModel device)
    {
        var parameters = new NavigationParameters();
        parameters.Add("DeviceModel", device);
        var view = device.DeviceType == DeviceType.Gamepad ? "GamepadConfigView" : "MouseSettingView";
        regionManager.RequestNavigate("MainRegion", view, parameters);
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        Devices = navigationContext.Parameters.GetValue<ObservableCollection<DeviceModel>>("DeviceCollection");
    }

    public bool IsNavigationTarget(NavigationContext navigationContext) => true;

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }
}
