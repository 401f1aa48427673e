/*
 * The "ModalView" dialog that ModalService opens: it shows the Title, Content, ConfirmText,
 * CancelText and IconType it is handed; confirm closes it with ButtonResult.Yes, cancel with
 * ButtonResult.No. A dialog without cancel text shows no cancel button.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Dialogs;

namespace Alnoto.ViewModels.Dialogs;

public partial class ModalViewModel : ObservableObject, IDialogAware
{
    /// <summary>
    /// The icon names by IconType: 0 info, 1 success, 2 error, 3 warning.
    /// </summary>
    private static readonly string[] IconTexts = ["i", "✓", "✕", "!"];

    [ObservableProperty]
    private string? _title;

    [ObservableProperty]
    private string? _content;

    [ObservableProperty]
    private string? _confirmText;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasCancel))]
    private string? _cancelText;

    [ObservableProperty]
    private string? _iconText;

    public bool HasCancel => !string.IsNullOrEmpty(CancelText);

    public DialogCloseListener RequestClose { get; set; }

    [RelayCommand]
    private void Confirm() => RequestClose.Invoke(ButtonResult.Yes);

    [RelayCommand]
    private void Cancel() => RequestClose.Invoke(ButtonResult.No);

    public bool CanCloseDialog() => true;

    public void OnDialogClosed()
    {
    }

    public void OnDialogOpened(IDialogParameters parameters)
    {
        Title = parameters.GetValue<string>("Title");
        Content = parameters.GetValue<string>("Content");
        ConfirmText = parameters.GetValue<string>("ConfirmText");
        CancelText = parameters.GetValue<string>("CancelText");
        IconText = IconTexts[Math.Min(parameters.GetValue<byte>("IconType"), (byte)(IconTexts.Length - 1))];
    }
}
