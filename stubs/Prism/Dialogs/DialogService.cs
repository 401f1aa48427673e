/*
 * Stand-in for Prism 9's dialog service (Prism.Dialogs; the Prism package is not served). A dialog
 * is a view and its view model registered under a name; ShowDialogAsync shows that view in a modal
 * window, hands the parameters to the view model's OnDialogOpened and completes with the result
 * the view model closes with through RequestClose (ButtonResult.None when the window is closed by
 * its own close button).
 */
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Prism.Dialogs
{
    public interface IDialogService
    {
        Task<IDialogResult> ShowDialogAsync(string name, IDialogParameters parameters = null);
    }

    /// <summary>
    /// Implemented by a dialog's view model. RequestClose is set by the dialog service, so it may be
    /// declared get-only: <c>public DialogCloseListener RequestClose { get; }</c>.
    /// </summary>
    public interface IDialogAware
    {
        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);

        DialogCloseListener RequestClose { get; }
    }

    public readonly struct DialogCloseListener
    {
        private readonly Action<IDialogResult> _close;

        public DialogCloseListener(Action<IDialogResult> close) => _close = close;

        public void Invoke() => Invoke(ButtonResult.None);

        public void Invoke(ButtonResult result) => Invoke(new DialogResult(result));

        public void Invoke(IDialogParameters parameters, ButtonResult result) => Invoke(new DialogResult(result, parameters));

        public void Invoke(IDialogResult result) => _close?.Invoke(result);
    }

    public class DialogService : IDialogService
    {
        private readonly Dictionary<string, (Type View, Type ViewModel)> _dialogs = new();
        private readonly Func<Type, object> _resolve;

        /// <param name="resolve">Creates a view or view model (the container's Resolve); without it
        /// they are made with their parameterless constructors.</param>
        public DialogService(Func<Type, object> resolve = null)
        {
            _resolve = resolve ?? Activator.CreateInstance;
        }

        /// <summary>
        /// Registers a dialog under a name, by default the view's type name (as Prism does).
        /// </summary>
        public void RegisterDialog<TView, TViewModel>(string name = null)
            where TView : FrameworkElement
            where TViewModel : IDialogAware
        {
            _dialogs[name ?? typeof(TView).Name] = (typeof(TView), typeof(TViewModel));
        }

        public Task<IDialogResult> ShowDialogAsync(string name, IDialogParameters parameters = null)
        {
            if (!_dialogs.TryGetValue(name, out var dialog))
            {
                throw new InvalidOperationException($"No dialog is registered under the name '{name}'.");
            }

            var view = (FrameworkElement)_resolve(dialog.View);
            var viewModel = (IDialogAware)_resolve(dialog.ViewModel);
            view.DataContext = viewModel;

            var window = new Window
            {
                Content = view,
                DataContext = viewModel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
            };
            // The window shows the view model's Title where it has one.
            window.SetBinding(Window.TitleProperty, new Binding("Title"));

            IDialogResult result = null;
            SetCloseListener(viewModel, new DialogCloseListener(r =>
            {
                result = r;
                window.Close();
            }));

            var completion = new TaskCompletionSource<IDialogResult>();
            window.Closing += (_, e) => e.Cancel = !viewModel.CanCloseDialog();
            window.Closed += (_, _) =>
            {
                viewModel.OnDialogClosed();
                completion.TrySetResult(result ?? new DialogResult());
            };

            viewModel.OnDialogOpened(parameters ?? new DialogParameters());
            window.ShowDialog();
            return completion.Task;
        }

        /// <summary>
        /// Sets RequestClose through its setter, or through the backing field of a get-only
        /// auto-property.
        /// </summary>
        private static void SetCloseListener(IDialogAware viewModel, DialogCloseListener listener)
        {
            var type = viewModel.GetType();
            var property = type.GetProperty(nameof(IDialogAware.RequestClose), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (property?.CanWrite == true)
            {
                property.SetValue(viewModel, listener);
                return;
            }

            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField($"<{nameof(IDialogAware.RequestClose)}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                {
                    field.SetValue(viewModel, listener);
                    return;
                }
            }
        }
    }
}
