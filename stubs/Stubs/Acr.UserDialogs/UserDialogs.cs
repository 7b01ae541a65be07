// Stand-in for the Acr.UserDialogs package (not served here): the dialog calls the app makes. The
// phone stand-in (stubs/Host) sets Instance to its console dialogs.
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }

    public interface IUserDialogs
    {
        IDisposable Toast(ToastConfig config);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        IProgressDialog Progress(ProgressDialogConfig config);
    }

    public enum ToastPosition
    {
        Bottom,
        Top
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public Color? BackgroundColor { get; set; }
        public Color? MessageTextColor { get; set; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(2.5);
        public ToastPosition Position { get; set; }
        public ToastAction Action { get; set; }

        public ToastConfig SetBackgroundColor(Color color) { BackgroundColor = color; return this; }
        public ToastConfig SetMessageTextColor(Color color) { MessageTextColor = color; return this; }
        public ToastConfig SetDuration(TimeSpan duration) { Duration = duration; return this; }
        public ToastConfig SetPosition(ToastPosition position) { Position = position; return this; }

        public ToastConfig SetAction(Action<ToastAction> configure)
        {
            Action = new ToastAction();
            configure(Action);
            return this;
        }
    }

    public class ToastAction
    {
        public string Text { get; set; }
        public Action Action { get; set; }

        public ToastAction SetText(string text) { Text = text; return this; }
        public ToastAction SetAction(Action action) { Action = action; return this; }
    }

    public enum MaskType
    {
        None,
        Clear,
        Black,
        Gradient
    }

    public class ProgressDialogConfig
    {
        public string Title { get; set; }
        public bool IsDeterministic { get; set; }
        public MaskType MaskType { get; set; }
    }

    /// <summary>
    /// This stub's IProgressDialog declares no members, unlike the Acr.UserDialogs interface, which
    /// also exposes a title, a percent complete, IsShowing, and Show and Hide calls.
    /// </summary>
    public interface IProgressDialog : IDisposable
    {
    }
}
