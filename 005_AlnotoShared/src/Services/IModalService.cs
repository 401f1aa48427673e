/*
 * The shared modal dialog (implemented by ModalService).
 */
using Prism.Dialogs;
using System.Threading.Tasks;

namespace Alnoto.Shared.Services
{
    /// <summary>
    /// ShowAsync takes the dialog's icon as a byte iconType. Confirm, Info, Success, Error and
    /// Warning name the kind in the method instead. Info, Success, Error and Warning also have a
    /// two-argument form without button texts.
    /// </summary>
    public interface IModalService
    {
        Task<IDialogResult> ShowAsync(string title, string content, string confirmText, string cancelText, byte iconType);

        /// <summary>
        /// ConfirmAsync has no two-argument overload, so callers always supply both the confirm and
        /// the cancel text.
        /// </summary>
        Task<IDialogResult> ConfirmAsync(string title, string content, string confirmText, string cancelText);

        Task<IDialogResult> InfoAsync(string title, string content, string confirmText, string cancelText);

        Task<IDialogResult> InfoAsync(string title, string content);

        Task<IDialogResult> SuccessAsync(string title, string content, string confirmText, string cancelText);

        Task<IDialogResult> SuccessAsync(string title, string content);

        Task<IDialogResult> ErrorAsync(string title, string content, string confirmText, string cancelText);

        Task<IDialogResult> ErrorAsync(string title, string content);

        Task<IDialogResult> WarningAsync(string title, string content, string confirmText, string cancelText);

        Task<IDialogResult> WarningAsync(string title, string content);
    }
}
