/*
 * Pairs a pending request's task source with its sequence number; GamepadDeviceManager keeps one
 * per request.
 */
namespace Alnoto.Infrastructure.Manager {
    /// <summary>
    /// Pairs a TaskCompletionSource&lt;object&gt; with the byte sequence number it belongs to; both
    /// values can be reassigned after construction.
    /// </summary>
    public class SeqTaskSource {
        public SeqTaskSource(
            System.Threading.Tasks.TaskCompletionSource<object> source,
            byte seq
        ) {
            this.Source = source;
            this.Seq = seq;
        }

        public System.Threading.Tasks.TaskCompletionSource<object> Source { get; set; }
        public byte Seq { get; set; }
    }
}
