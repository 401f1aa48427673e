/*
 * The "GamepadCalibrateSensorView" dialog that the gamepad settings screen opens once the pad is in
 * gyro calibration mode. It takes the pad ("GamepadDevice") and the settings screen's open manager
 * ("GamepadManager"); Done ends the calibration through the manager's calibration key call and
 * closes the dialog.
 */
using Alnoto.Infrastructure.Manager;
using Alnoto.Shared.Models.Devices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Dialogs;

namespace Alnoto.ViewModels.Dialogs;

public partial class GamepadCalibrateSensorViewModel : ObservableObject, IDialogAware
{
    private GamepadDeviceManager? _gamepadManager;

    [ObservableProperty]
    private DeviceModel? _gamepadDevice;

    public DialogCloseListener RequestClose { get; set; }

    [RelayCommand]
    private async Task DoneAsync()
    {
        try
        {
            if (_gamepadManager != null)
            {
                await _gamepadManager.GetSensorCalibrationKeyAsync();
            }
        }
        catch (Exception) { }
        finally
        {
            RequestClose.Invoke(ButtonResult.OK);
        }
    }

    public bool CanCloseDialog() => true;

    public void OnDialogClosed()
    {
    }

    public void OnDialogOpened(IDialogParameters parameters)
    {
        GamepadDevice = parameters.GetValue<DeviceModel>("GamepadDevice");
        _gamepadManager = parameters.GetValue<GamepadDeviceManager>("GamepadManager");
    }
}
