// Stand-in for the Android phone, which cannot be had here: the device that loads the app as
// MainActivity's LoadApplication would, sends the page lifecycle a renderer would, and acts on
// what the screen shows as a finger would. The Program and the tests drive this same class.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Acr.UserDialogs;
using Plugin.FirebasePushNotification;
using Plugin.Settings;
using Prism.Common;
using ReactiveUI;
using VistingDoctor.Launcher;
using VistingDoctor.UI.DependancyServices;
using VistingDoctor.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Switch = Xamarin.Forms.Switch;

namespace Host
{
    public static partial class Phone
    {
        static readonly object gate = new object();
        static readonly List<Exception> errors = new List<Exception>();
        static readonly ConditionalWeakTable<ListView, HashSet<Cell>> appearedRows = new ConditionalWeakTable<ListView, HashSet<Cell>>();
        static ActivityListener httpListener;
        static int httpInFlight;
        static Page shown;

        public static MainLoop Loop { get; private set; }
        public static ConsoleDialogs Dialogs { get; private set; }
        /// <summary>Where toasts, dialogs and crashes are printed (the console by default).</summary>
        public static System.IO.TextWriter Output { get; set; } = Console.Out;
        /// <summary>Every toast since Start, both kinds, in order.</summary>
        public static IReadOnlyList<ToastRecord> Toasts => Dialogs.Toasts;
        /// <summary>The confirm dialog waiting for yes or no, else null.</summary>
        public static string PendingConfirm => Dialogs.PendingConfirm;
        public static int OpenProgressDialogs => Dialogs.OpenProgressDialogs;
        /// <summary>Exceptions nothing caught on the main loop since Start (a crash on Android).</summary>
        public static IReadOnlyList<Exception> Errors { get { lock (errors) return errors.ToArray(); } }
        /// <summary>The page the user sees.</summary>
        public static Page CurrentPage => Invoke(Seen);

        internal static void Log(string line) { lock (gate) Output.WriteLine(line); }

        /// <summary>
        /// Sets up the platform (once per process), stores the server's address in the settings
        /// when given, then loads a new App on the main loop. Each call loads a fresh App.
        /// </summary>
        public static void Start(string serverUrl = null, bool clearSettings = false)
        {
            lock (gate) if (Loop == null) SetUp();
            Dialogs.Reset();
            lock (errors) errors.Clear();
            if (clearSettings) CrossSettings.Current.Clear();
            if (!string.IsNullOrEmpty(serverUrl))
            {
                var server = serverUrl.TrimEnd('/');
                CrossSettings.Current.AddOrUpdateValue("BASE_URL", server + "/VisitingDoctors/");
                CrossSettings.Current.AddOrUpdateValue("REPORTS_URL", server + "/VisitingDoctors/Reports/MobileReports?lang=");
            }
            var culture = CultureInfo.CurrentUICulture;
            Invoke(() =>
            {
                CultureInfo.CurrentUICulture = culture;
                LoadApplication();
            });
        }

        static void SetUp()
        {
            Loop = new MainLoop();
            Loop.Crashed += e =>
            {
                lock (errors) errors.Add(e);
                Log("[crash] " + e);
            };
            Loop.AfterEach += AfterEach;
            Device.PlatformServices = new AndroidPlatform(Loop);
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IToast>(new PhoneToast());
            DependencyService.RegisterSingleton<ILocalize>(new PhoneLocalize());
            // Under a test runner ReactiveUI keeps this per thread, so the loop's own thread is set too.
            RxApp.MainThreadScheduler = Loop.Scheduler;
            Loop.Invoke(() => RxApp.MainThreadScheduler = Loop.Scheduler);
            UserDialogs.Instance = Dialogs = new ConsoleDialogs();
            // Requests in flight keep Settle waiting, as the spinner would keep a user waiting.
            httpListener = new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.PropagationData,
                ActivityStarted = a => Interlocked.Increment(ref httpInFlight),
                ActivityStopped = a => Interlocked.Decrement(ref httpInFlight),
            };
            ActivitySource.AddActivityListener(httpListener);
        }

        /// <summary>MainActivity's LoadApplication: a new App, which opens its first page.</summary>
        internal static void LoadApplication()
        {
            var app = new App();
            if (Application.Current != app) Application.Current = app;
        }

        public static void Invoke(Action action) => Loop.Invoke(action);
        public static T Invoke<T>(Func<T> function) => Loop.Invoke(function);

        /// <summary>Polls the condition on the main loop until true; after the timeout (10 s) throws a TimeoutException showing the screen.</summary>
        public static void WaitUntil(Func<bool> condition, TimeSpan? timeout = null)
        {
            var limit = timeout ?? TimeSpan.FromSeconds(10);
            var watch = Stopwatch.StartNew();
            while (!Invoke(condition))
            {
                if (watch.Elapsed > limit)
                    throw new TimeoutException("Condition not met within " + limit.TotalSeconds + " s. The screen:\n" + Render());
                Thread.Sleep(25);
            }
        }

        /// <summary>
        /// Waits until the loop has been idle 300 ms with no request in flight, no progress dialog
        /// and no async method running (unless a dialog waits); false if still busy after the timeout (10 s).
        /// </summary>
        public static bool Settle(TimeSpan? timeout = null)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < (timeout ?? TimeSpan.FromSeconds(10)))
            {
                if (Loop.QuietFor(TimeSpan.FromMilliseconds(300)) && Volatile.Read(ref httpInFlight) <= 0 && OpenProgressDialogs == 0
                    && (Loop.AsyncOperations <= 0 || PendingConfirm != null))
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>The page on screen: an open flyout, else the top page under the main page.</summary>
        static Page Seen()
        {
            var main = Application.Current?.MainPage;
            if (main is FlyoutPage flyout && flyout.IsPresented && main.Navigation.ModalStack.Count == 0) return flyout.Flyout;
            return PageNavigationService.CurrentPage(main);
        }

        /// <summary>As a renderer: Disappearing to the page left, Appearing to the page shown, ItemAppearing to new rows.</summary>
        static void AfterEach()
        {
            for (int i = 0; i < 10 && Seen() != shown; i++)
            {
                var old = shown;
                shown = Seen();
                if (old != null) ((IPageController)old).SendDisappearing();
                if (shown != null) ((IPageController)shown).SendAppearing();
            }
            if (shown == null) return;
            var rows = new List<(ListView, Cell)>();
            Collect(shown, new List<ScreenItem>(), rows);
            foreach (var (list, cell) in rows)
                if (appearedRows.GetOrCreateValue(list).Add(cell)) list.SendCellAppearing(cell);
        }

        // ---- what a finger does: N is the number the screen shows ----

        /// <summary>Types into entry or editor N (sets Text, so TextChanged fires).</summary>
        public static void Type(int number, string text) => Act(number, item =>
        {
            if (item.Element is Entry entry) entry.Text = text;
            else if (item.Element is Editor editor) editor.Text = text;
            else throw Wrong(item, "type into");
        });

        /// <summary>Types into the entry or editor whose placeholder contains the text.</summary>
        public static void Type(string placeholder, string text) => Type(Find(placeholder, "entry", "editor").Number, text);

        /// <summary>Taps item N: button, list row, tappable view, toolbar item, link or switch.</summary>
        public static void Tap(int number) => Act(number, item =>
        {
            switch (item.Element)
            {
                case Button button: button.SendClicked(); break;
                case ListView list when item.Kind == "item": list.NotifyRowTapped(item.Index, (Cell)item.Detail); break;
                case ToolbarItem toolbarItem: ((IMenuItemController)toolbarItem).Activate(); break;
                case Xam.Plugin.WebView.Abstractions.FormsWebView web: web.Source = (string)item.Detail; break;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
                case View view when item.Kind == "tap":
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view);
                    break;
                default: throw Wrong(item, "tap");
            }
        });

        /// <summary>Taps the button, row, tappable view, toolbar item or link whose text is, else contains, the text.</summary>
        public static void Tap(string text) => Tap(Find(text, "button", "item", "tap", "toolbar", "link").Number);

        /// <summary>Chooses item index (from 0) of picker N.</summary>
        public static void Pick(int number, int index) => Act(number, item =>
        {
            if (!(item.Element is Picker picker)) throw Wrong(item, "pick from");
            if (index < 0 || index >= picker.Items.Count) throw new ArgumentOutOfRangeException(nameof(index), "The picker has " + picker.Items.Count + " items.");
            picker.SelectedIndex = index;
        });

        /// <summary>Chooses item index of the picker whose title contains the text.</summary>
        public static void Pick(string title, int index) => Pick(Find(title, "picker").Number, index);

        /// <summary>Sets the date of date picker N.</summary>
        public static void SetDate(int number, DateTime date) => Act(number, item =>
        {
            if (!(item.Element is DatePicker picker)) throw Wrong(item, "set the date of");
            picker.Date = date;
        });

        /// <summary>Pulls to refresh the list N (or the list holding row N, or refresh view N).</summary>
        public static void Pull(int number) => Act(number, item =>
        {
            if (item.Element is ListView list) list.BeginRefresh();
            else if (item.Element is RefreshView refresh) refresh.IsRefreshing = true;
            else throw Wrong(item, "pull");
        });

        /// <summary>The device's back button; false when nothing handled it at the root (Android would leave the app).</summary>
        public static bool Back() => Invoke(() =>
        {
            var main = Application.Current.MainPage;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed()) main.Navigation.PopModalAsync(false);
                return true;
            }
            // The drawer's renderer closes an open menu first.
            if (main is FlyoutPage flyout && flyout.IsPresented)
            {
                flyout.IsPresented = false;
                return true;
            }
            return main.SendBackButtonPressed();
        });

        /// <summary>Opens or closes the side menu; false when the screen has none.</summary>
        public static bool Menu() => Invoke(() =>
        {
            Element element = Seen();
            while (element != null && !(element is FlyoutPage)) element = element.Parent;
            if (!(element is FlyoutPage flyout)) return false;
            flyout.IsPresented = !flyout.IsPresented;
            return true;
        });

        /// <summary>Answers the pending confirm dialog; false when none is waiting.</summary>
        public static bool Answer(bool yes) => Invoke(() => Dialogs.Answer(yes));

        /// <summary>Taps the action of the last toast that had one; false when none had.</summary>
        public static bool RunToastAction()
        {
            var toast = Toasts.LastOrDefault(t => t.Action != null);
            if (toast != null) Invoke(toast.Action);
            return toast != null;
        }

        /// <summary>The user taps a delivered push notification naming this request.</summary>
        public static void Notify(string requestId) => Invoke(() =>
            ((FirebasePushNotificationManager)CrossFirebasePushNotification.Current).NotificationOpened(
                new Dictionary<string, object> { [HomePageViewModel.REQUEST_ID] = requestId ?? "" }));

        /// <summary>The first usable item of those kinds (any kind when none given) whose text is, else contains, the text.</summary>
        public static ScreenItem Find(string text, params string[] kinds)
        {
            var usable = Items().Where(i => i.Number > 0 && (kinds.Length == 0 || kinds.Contains(i.Kind))).ToList();
            return usable.FirstOrDefault(i => string.Equals(i.Text, text, StringComparison.OrdinalIgnoreCase))
                ?? usable.FirstOrDefault(i => i.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                ?? throw new ArgumentException("No " + string.Join("/", kinds) + " showing \"" + text + "\". The screen:\n" + Render());
        }

        static void Act(int number, Action<ScreenItem> action) => Invoke(() =>
        {
            var item = Items().FirstOrDefault(i => i.Number == number && number > 0)
                ?? throw new ArgumentException("Nothing numbered " + number + " is on the screen.");
            if (!item.Enabled) throw new InvalidOperationException("[" + number + "] " + item.Kind + " is disabled.");
            action(item);
        });

        static Exception Wrong(ScreenItem item, string verb) =>
            new InvalidOperationException("Cannot " + verb + " [" + item.Number + "], a " + item.Kind + ".");
    }
}
