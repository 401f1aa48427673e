/*
 * The "ConfigRenameView" dialog: it takes the profile's ConfigName, and confirm closes it with
 * ButtonResult.Yes and the edited ConfigName, cancel with ButtonResult.No.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Dialogs;

namespace Alnoto.ViewModels.Dialogs;

public partial class ConfigRenameViewModel : ObservableObject, IDialogAware
{
    [ObservableProperty]
    private string? _configName;

    public DialogCloseListener RequestClose { get; set; }

    [RelayCommand]
    private void Confirm() => RequestClose.Invoke(new DialogParameters { { "ConfigName", ConfigName } }, ButtonResult.Yes);

    [RelayCommand]
    private void Cancel() => RequestClose.Invoke(ButtonResult.No);

    public bool CanCloseDialog() => true;

    public void OnDialogClosed()
    {
    }

    public void OnDialogOpened(IDialogParameters parameters)
    {
        ConfigName = parameters.GetValue<string>("ConfigName");
    }
}
