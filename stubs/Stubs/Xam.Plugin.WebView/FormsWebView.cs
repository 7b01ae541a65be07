// Stand-in for the Xam.Plugin.WebView package (not served here): a browser without a renderer.
// Setting Source fetches the URL over HTTP, keeps it in the history for GoBack, and raises
// completed and content-loaded, or error with the status code (0 when no answer came).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xam.Plugin.WebView.Abstractions.Delegates
{
    public class DecisionHandlerDelegate
    {
        public string Uri { get; set; }
        public bool Cancel { get; set; }
    }
}

namespace Xam.Plugin.WebView.Abstractions
{
    using Delegates;

    public class FormsWebView : View
    {
        static readonly HttpClient client = new HttpClient();

        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string),
            typeof(FormsWebView), null, propertyChanged: (bindable, oldValue, newValue) => ((FormsWebView)bindable).Load((string)newValue, true));

        readonly List<string> history = new List<string>();

        public event EventHandler<DecisionHandlerDelegate> OnNavigationStarted;
        public event EventHandler<string> OnNavigationCompleted;
        public event EventHandler<int> OnNavigationError;
        public event EventHandler OnContentLoaded;

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// The text of the page last loaded, which the phone stand-in shows.
        /// </summary>
        public string Content { get; private set; }

        public bool CanGoBack => history.Count > 1;

        public void GoBack()
        {
            if (!CanGoBack) return;
            history.RemoveAt(history.Count - 1);
            Load(history[history.Count - 1], false);
        }

        async void Load(string url, bool addToHistory)
        {
            if (string.IsNullOrEmpty(url)) return;
            var decision = new DecisionHandlerDelegate { Uri = url };
            OnNavigationStarted?.Invoke(this, decision);
            if (decision.Cancel) return;
            int status = 0;
            try
            {
                using (var response = await client.GetAsync(url))
                {
                    status = (int)response.StatusCode;
                    response.EnsureSuccessStatusCode();
                    var content = await response.Content.ReadAsStringAsync();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Content = content;
                        if (addToHistory) history.Add(url);
                        OnNavigationCompleted?.Invoke(this, url);
                        OnContentLoaded?.Invoke(this, EventArgs.Empty);
                    });
                }
            }
            catch (Exception)
            {
                Device.BeginInvokeOnMainThread(() => OnNavigationError?.Invoke(this, status));
            }
        }
    }
}
