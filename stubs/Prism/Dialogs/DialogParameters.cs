/*
 * Stand-in for Prism 9's dialog values (Prism.Dialogs; the Prism package is not served): the
 * parameters handed to a dialog and back, the button a dialog closed with, and the result that
 * carries both.
 */
using System.Collections;

namespace Prism.Dialogs
{
    public interface IDialogParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        T GetValue<T>(string key);
    }

    public class DialogParameters : IDialogParameters
    {
        private readonly Dictionary<string, object> _values = new();

        public void Add(string key, object value) => _values[key] = value;

        /// <summary>
        /// A missing key gives default(T); a value of another type is converted (an int read as a
        /// byte, a number read as an enum).
        /// </summary>
        public T GetValue<T>(string key)
        {
            if (!_values.TryGetValue(key, out var value) || value == null) return default;
            if (value is T typed) return typed;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)(type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type));
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum ButtonResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }

    public interface IDialogResult
    {
        ButtonResult Result { get; }

        IDialogParameters Parameters { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult(ButtonResult result = ButtonResult.None, IDialogParameters parameters = null)
        {
            Result = result;
            Parameters = parameters ?? new DialogParameters();
        }

        public ButtonResult Result { get; }

        public IDialogParameters Parameters { get; }
    }
}
