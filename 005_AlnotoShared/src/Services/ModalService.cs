/*
 * Opens the shared modal dialog through Prism's dialog service with a title, body text, button
 * labels and an icon number. Every public method ends in ShowAsync, which packs these values into
 * dialog parameters and opens the view registered as "ModalView". The kind-specific methods only
 * fix the icon number, and their two-argument overloads also supply a localized confirm label and
 * an empty cancel label. The returned task completes with the dialog's result once the dialog
 * closes.
 */
using Prism.Dialogs;
using System.Threading.Tasks;

namespace Alnoto.Shared.Services
{
    /// <summary>
    /// 模态窗口服务
    /// </summary>
    public class ModalService : IModalService
    {
        /// <summary>
        /// Declared private protected, so only subclasses declared in this assembly can reach these
        /// services.
        /// </summary>
        private protected readonly IDialogService DialogService;
        private protected readonly ILanguageService LanguageService;

        public ModalService(IDialogService dialogService, ILanguageService languageService)
        {
            DialogService = dialogService;
            LanguageService = languageService;
        }

        /// <summary>
        /// 显示模态窗口
        /// </summary>
        /// <param name="title">模态窗口标题</param>
        /// <param name="content">模态窗口内容</param>
        /// <param name="confirmText">确认按钮文本</param>
        /// <param name="cancelText">取消按钮文本</param>
        /// <param name="iconType">0=信息|1=成功|2=失败|3=警告</param>
        /// <returns>异步值的任务</returns>
        public Task<IDialogResult> ShowAsync(string title, string content, string confirmText, string cancelText, byte iconType)
        {
            // Values are stored under these exact string keys, and IconType keeps its byte type,
            // so whatever reads them must use the same keys and type.
            IDialogParameters dialogParameters = new DialogParameters
            {
                { "Title", title },
                { "Content", content },
                { "ConfirmText", confirmText },
                { "CancelText", cancelText },
                { "IconType", iconType },
            };

            // The task is returned as is, not awaited here, so it completes only when the dialog
            // closes, carrying the result the dialog reports.
            return DialogService.ShowDialogAsync("ModalView", dialogParameters);
        }

        /// <summary>
        /// 显示确认信息窗口
        /// </summary>
        /// <param name="title">模态窗口标题</param>
        /// <param name="content">模态窗口内容</param>
        /// <param name="confirmText">确认按钮文本</param>
        /// <param name="cancelText">取消按钮文本</param>
        /// <returns>异步值的任务</returns>
        public Task<IDialogResult> ConfirmAsync(string title, string content, string confirmText, string cancelText)
        {
            // Uses icon 0, the same as InfoAsync, so a confirmation and an info dialog differ only
            // in the texts passed in.
            return ShowAsync(title, content, confirmText, cancelText, 0);
        }

        /// <summary>
        /// 显示信息窗口
        /// </summary>
        /// <param name="title">模态窗口标题</param>
        /// <param name="content">模态窗口内容</param>
        /// <param name="confirmText">确认按钮文本</param>
        /// <param name="cancelText">取消按钮文本</param>
        /// <returns>异步值的任务</returns>
        public Task<IDialogResult> InfoAsync(string title, string content, string confirmText, string cancelText)
        {
            return ShowAsync(title, content, confirmText, cancelText, 0);
        }

        /// <summary>
        /// 显示信息窗口
        /// </summary>
        /// <param name="title">模态窗口标题</param>
        /// <param name="content">模态窗口内容</param>
        /// <returns>异步值的任务</returns>
        public Task<IDialogResult> InfoAsync(string title, string content)
        {
            // Defaults to the "L.Confirm" resource as the confirm label and an empty cancel label;
            // if that resource is missing, L also returns an empty confirm label.
            return InfoAsync(title, content, LanguageService.L("L.Confirm"), string.Empty);
        }

        /// <summary>
        /// 显示成功信息窗口
        /// </summary>
        /// <param name="title">模态窗口标题</param>
        /// <param name="content">模态窗口内容</param>
        /// <param name="confirmText">确认按钮文本</param>
        /// <param name="cancelText">取消按钮文本</param>
        /// <returns>异步值的任务</returns>
        public Task<IDialogResult> SuccessAsync(string title, string content, string confirmText, string cancelText)
        {
            return ShowAsync(title, content, confirmText, cancelText, 1);
        }

        /// <summary>
        /// 显示成功信息窗口
        /// </summary>
        /// <param name="title">模态窗口标题</param>
        /// <param name="content">模态窗口内容</param>
        /// <returns>异步值的任务</returns>
        public Task<IDialogResult> SuccessAsync(string title, string content)
        {
            // Same defaults as the two-argument InfoAsync, but shown with the success icon.
            return SuccessAsync(title, content, LanguageService.L("L.Confirm"), string.Empty);
        }

        /// <summary>
        /// 显示错误信息窗口
        /// </summary>
        /// <param name="title">模态窗口标题</param>
        /// <param name="content">模态窗口内容</param>
        /// <param name="confirmText">确认按钮文本</param>
        /// <param name="cancelText">取消按钮文本</param>
        /// <returns>异步值的任务</returns>
        public Task<IDialogResult> ErrorAsync(string title, string content, string confirmText, string cancelText)
        {
            return ShowAsync(title, content, confirmText, cancelText, 2);
        }

        /// <summary>
        /// 显示错误信息窗口
        /// </summary>
        /// <param name="title">模态窗口标题</param>
        /// <param name="content">模态窗口内容</param>
        /// <returns>异步值的任务</returns>
        public Task<IDialogResult> ErrorAsync(string title, string content)
        {
            // Same defaults as the two-argument InfoAsync, but shown with the error icon.
            return ErrorAsync(title, content, LanguageService.L("L.Confirm"), string.Empty);
        }

        /// <summary>
        /// 显示警告信息窗口
        /// </summary>
        /// <param name="title">模态窗口标题</param>
        /// <param name="content">模态窗口内容</param>
        /// <param name="confirmText">确认按钮文本</param>
        /// <param name="cancelText">取消按钮文本</param>
        /// <returns>异步值的任务</returns>
        public Task<IDialogResult> WarningAsync(string title, string content, string confirmText, string cancelText)
        {
            return ShowAsync(title, content, confirmText, cancelText, 3);
        }

        /// <summary>
        /// 显示警告信息窗口
        /// </summary>
        /// <param name="title">模态窗口标题</param>
        /// <param name="content">模态窗口内容</param>
        /// <returns>异步值的任务</returns>
        public Task<IDialogResult> WarningAsync(string title, string content)
        {
            // Same defaults as the two-argument InfoAsync, but shown with the warning icon.
            return WarningAsync(title, content, LanguageService.L("L.Confirm"), string.Empty);
        }
    }
}
