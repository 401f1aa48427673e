/*
 * Non-blocking notices. Show adds a notice to Items, which the shell's notice host lists, and takes
 * it away again after a few seconds.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace Alnoto.Core.Controls.Notices;

public enum NoticeType
{
    Info
}

public class NoticeInfo
{
    public string Message { get; set; } = string.Empty;

    public NoticeType NoticeType { get; set; }
}

public static class Notice
{
    private static readonly TimeSpan Duration = TimeSpan.FromSeconds(3);

    public static ObservableCollection<NoticeInfo> Items { get; } = new ObservableCollection<NoticeInfo>();

    public static void Show(NoticeInfo info)
    {
        Application.Current.Dispatcher.Invoke(() =>
        {
            Items.Add(info);
            var timer = new DispatcherTimer { Interval = Duration };
            timer.Tick += (_, _) =>
            {
                timer.Stop();
                Items.Remove(info);
            };
            timer.Start();
        });
    }
}
