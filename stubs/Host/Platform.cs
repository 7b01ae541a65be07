// Stand-in for the Android phone, which cannot be had here: its main loop, the platform services
// Xamarin.Forms asks of Android, the app's dependency services (toast, locale) and the dialogs
// Acr.UserDialogs would show, all written for a console.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reactive.Concurrency;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using VistingDoctor.UI.DependancyServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>
    /// The UI thread: one dedicated thread running posted actions in order, with a
    /// SynchronizationContext (so awaits come back to it) and an Rx scheduler on it.
    /// </summary>
    public sealed class MainLoop
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int pending, operations;
        long lastActivity = Environment.TickCount64;

        public MainLoop()
        {
            Context = new LoopContext(this);
            Scheduler = new SynchronizationContextScheduler(Context);
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public SynchronizationContext Context { get; }
        public IScheduler Scheduler { get; }
        public bool IsOnLoop => Thread.CurrentThread == thread;
        /// <summary>Run after each action on the loop (the page lifecycle check).</summary>
        public event Action AfterEach;
        /// <summary>An exception nothing caught on the loop: on Android the app would crash.</summary>
        public event Action<Exception> Crashed;
        /// <summary>Async void methods started on the loop and not yet finished.</summary>
        public int AsyncOperations => Volatile.Read(ref operations);
        /// <summary>Nothing queued or running for this long.</summary>
        public bool QuietFor(TimeSpan span) =>
            Volatile.Read(ref pending) == 0 && Environment.TickCount64 - Interlocked.Read(ref lastActivity) >= span.TotalMilliseconds;

        public void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            Interlocked.Exchange(ref lastActivity, Environment.TickCount64);
            queue.Add(action);
        }

        public void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        public T Invoke<T>(Func<T> function)
        {
            if (IsOnLoop) return function();
            var done = new TaskCompletionSource<T>();
            Post(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            if (!((IAsyncResult)done.Task).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("The main loop did not run the action within 30 s.");
            return done.Task.GetAwaiter().GetResult();
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Crashed?.Invoke(e); }
                try { AfterEach?.Invoke(); }
                catch (Exception e) { Crashed?.Invoke(e); }
                Interlocked.Exchange(ref lastActivity, Environment.TickCount64);
                Interlocked.Decrement(ref pending);
            }
        }

        sealed class LoopContext : SynchronizationContext
        {
            readonly MainLoop loop;
            public LoopContext(MainLoop loop) => this.loop = loop;
            public override void Post(SendOrPostCallback d, object state) => loop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => loop.Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
            public override void OperationStarted() => Interlocked.Increment(ref loop.operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref loop.operations);
        }
    }

    /// <summary>What Xamarin.Forms' Android platform answers, on the main loop.</summary>
    sealed class AndroidPlatform : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly MainLoop loop;
        public AndroidPlatform(MainLoop loop) => this.loop = loop;

        public bool IsInvokeRequired => !loop.IsOnLoop;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light here, whereas Android reports the theme the device is set to, which can
        /// also be Dark.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => loop.Post(action);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);
        public Ticker CreateTicker() => new LoopTicker(loop);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        /// <summary>
        /// Every name gives Color.Default here, whereas Android looks some named platform colors
        /// up.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Every view measures as zero by zero here; Android measures the native control that draws
        /// the view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// Throws here, whereas Android gives the app its own isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on this phone stand-in.");
        /// <summary>
        /// The address is only logged here; Android would open it in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Phone.Log("[open] " + uri);
        public void QuitApplication() => Phone.Log("[quit]");

        // Android's sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16, NamedSize.Caption => 12,
            NamedSize.Header => 96, NamedSize.Subtitle => 16, NamedSize.Title => 24, _ => 14,
        };

        sealed class LoopTicker : Ticker
        {
            readonly MainLoop loop;
            Timer timer;
            public LoopTicker(MainLoop loop) => this.loop = loop;
            protected override void EnableTimer() => timer = new Timer(_ => loop.Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }
    }

    /// <summary>A phone's screen: 1080 x 1920 pixels, 2.625 to a unit.</summary>
    sealed class PhoneInfo : DeviceInfo
    {
        /// <summary>
        /// These sizes are fixed here; Android reports the real device's screen.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(411, 731);
        public override double ScalingFactor => 2.625;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // These are empty Label styles here; Android's system styles set fonts, sizes and
            // colors.
            var resources = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                resources[key] = new Style(typeof(Label));
            return resources;
        }
    }

    /// <summary>The app's Android toast: printed and recorded.</summary>
    sealed class PhoneToast : IToast
    {
        public void ShowToas(string text) => Phone.Dialogs.AddToast(text, null, null);
    }

    /// <summary>
    /// The app's Android locale service: the device language comes from .NET's UI culture, and a
    /// new locale recreates the activity, which loads the app again.
    /// </summary>
    sealed class PhoneLocalize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo() => CultureInfo.CurrentUICulture;

        public string GetDeviceLanguage() => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ar" ? "ar" : "en";

        public void SetLocale(string lang)
        {
            var culture = new CultureInfo(lang);
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentUICulture = culture;
            Phone.Log("[locale] " + lang + ": the activity is recreated");
            Phone.Loop.Post(Phone.LoadApplication);
        }
    }

    /// <summary>A toast the app showed, with its action button if it had one.</summary>
    public sealed record ToastRecord(string Text, string ActionText, Action Action);

    /// <summary>Acr.UserDialogs on a console: toasts print, a confirm waits for yes or no.</summary>
    public sealed class ConsoleDialogs : IUserDialogs
    {
        readonly List<ToastRecord> toasts = new List<ToastRecord>();
        readonly HashSet<IProgressDialog> open = new HashSet<IProgressDialog>();
        TaskCompletionSource<bool> confirm;

        public IReadOnlyList<ToastRecord> Toasts { get { lock (toasts) return toasts.ToArray(); } }
        /// <summary>The text of the confirm dialog waiting for an answer, else null.</summary>
        public string PendingConfirm { get; private set; }
        public int OpenProgressDialogs { get { lock (open) return open.Count; } }

        public void Reset()
        {
            lock (toasts) toasts.Clear();
            lock (open) open.Clear();
            Answer(false);
        }

        internal void AddToast(string text, string actionText, Action action)
        {
            lock (toasts) toasts.Add(new ToastRecord(text, actionText, action));
            Phone.Log("[toast] " + text + (actionText != null ? " (action: " + actionText + ")" : ""));
        }

        public IDisposable Toast(ToastConfig config)
        {
            AddToast(config.Message, config.Action?.Text, config.Action?.Action);
            // Disposing this does nothing here; in Acr.UserDialogs, disposing a toast's result
            // dismisses the toast.
            return new Closer(() => { });
        }

        /// <summary>
        /// The cancel token is ignored here; Acr.UserDialogs closes the dialog when that token is
        /// cancelled.
        /// </summary>
        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            Answer(false);
            confirm = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            PendingConfirm = (string.IsNullOrEmpty(title) ? "" : title + ": ") + message;
            Phone.Log("[confirm] " + PendingConfirm + " (yes: " + (okText ?? "OK") + ", no: " + (cancelText ?? "Cancel") + ")");
            return confirm.Task;
        }

        /// <summary>Answers the pending confirm; false when none was waiting.</summary>
        public bool Answer(bool yes)
        {
            var waiting = Interlocked.Exchange(ref confirm, null);
            PendingConfirm = null;
            return waiting?.TrySetResult(yes) ?? false;
        }

        public IProgressDialog Progress(ProgressDialogConfig config)
        {
            Phone.Log("[progress]");
            Closer dialog = null;
            dialog = new Closer(() => { lock (open) open.Remove(dialog); });
            lock (open) open.Add(dialog);
            return dialog;
        }

        sealed class Closer : IProgressDialog
        {
            readonly Action close;
            public Closer(Action close) => this.close = close;
            public void Dispose() => close();
        }
    }
}
