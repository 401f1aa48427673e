/*
 * The sign-in dialog: the account's address and password, and the reply's message when refused.
 */
using System.Windows;
using System.Windows.Controls;
using Alnoto.ViewModels.Dialogs;

namespace Alnoto.Views.Dialogs;

public partial class LoginView : UserControl
{
    public LoginView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Hands the password to the view model, since a PasswordBox's password can't be bound.
    /// </summary>
    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        ((LoginViewModel)DataContext).Password = PasswordInput.Password;
    }
}
