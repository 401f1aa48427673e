/*
 * The sign-in dialog ("LoginView"): signs in with the account's address and password through
 * IProfileApiService.LoginUserAsync. On success it puts the returned token on the program's one
 * RestClient (AddToken replaces the token of an earlier sign-in), sets
 * Application.Current.Properties["LoggedIn"] and closes with ButtonResult.Yes; a refused sign-in
 * shows the reply's message and leaves LoggedIn as it was.
 */
using System.Windows;
using Alnoto.HttpApi.Contracts.Profiles;
using Alnoto.Shared.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Dialogs;

namespace Alnoto.ViewModels.Dialogs;

public partial class LoginViewModel(IProfileApiService profileApiService, ILanguageService languageService) : ObservableObject, IDialogAware
{
    [ObservableProperty]
    private string? _account;

    /// <summary>
    /// Set by the view from its PasswordBox, which can't be bound.
    /// </summary>
    public string? Password { get; set; }

    [ObservableProperty]
    private string? _message;

    public string Title => languageService.L("L.Login.Title");

    public DialogCloseListener RequestClose { get; set; }

    [RelayCommand]
    private async Task LoginAsync()
    {
        Message = null;
        var result = await profileApiService.LoginUserAsync(new LoginUserInput { Username = Account, Password = Password, Source = 1 });
        if (result?.Code != 0 || result.Data == null)
        {
            Message = result?.Message ?? languageService.L("L.Login.Failed");
            return;
        }

        profileApiService.AddToken(result.Data.Token);
        Application.Current.Properties["LoggedIn"] = true;
        RequestClose.Invoke(ButtonResult.Yes);
    }

    [RelayCommand]
    private void Cancel() => RequestClose.Invoke(ButtonResult.No);

    public bool CanCloseDialog() => true;

    public void OnDialogClosed()
    {
    }

    public void OnDialogOpened(IDialogParameters parameters)
    {
    }
}
