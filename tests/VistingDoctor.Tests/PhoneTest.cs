/*
 * Gives each test class its setup: the constructor builds and starts the server app on a port the
 * system picks (port 0), takes its Store so tests can seed and inspect data, pins the UI culture
 * to en-US and starts a fresh phone app against the server's address with its settings cleared.
 * Dispose fails the test if the phone recorded errors and stops the server. Parallel runs are off
 * for the assembly because Phone is static and shared by every test.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using VisitingDoctors.Server;
using VistingDoctor.UI.ViewModels;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VistingDoctor.Tests
{
    /// <summary>
    /// Each test gets its own server stand-in on a loopback port and a fresh app on the phone
    /// stand-in, signed out.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        protected readonly WebApplication server;
        protected readonly Store store;
        protected readonly string url;

        static PhoneTest()
        {
            // Runs once, before any phone starts, pointing the settings at a fresh temporary file
            // for this test run.
            Environment.SetEnvironmentVariable("VD_SETTINGS_FILE", Path.Combine(Path.GetTempPath(), "vd-tests-" + Guid.NewGuid().ToString("N") + ".json"));
        }

        protected PhoneTest()
        {
            server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().GetAwaiter().GetResult();
            // With port 0 the real address is only known after StartAsync has bound it.
            url = server.Urls.First();
            store = server.Services.GetRequiredService<Store>();
            // Both the thread default and the current thread are set, so code on other threads
            // also uses en-US; the English labels typed below and the reports URL rely on it.
            CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Phone.Start(url, clearSettings: true);
            Phone.Settle();
        }

        protected static T ViewModel<T>() where T : class
        {
            // Waits until the shown page's binding context is a T, which is how tests wait for
            // navigation to finish.
            Phone.WaitUntil(() => Phone.CurrentPage?.BindingContext is T);
            return (T)Phone.CurrentPage.BindingContext;
        }

        protected static bool Shows(string text) => Phone.Items().Any(i => i.Text != null && i.Text.Contains(text));

        protected static void WaitFor(string text) => Phone.WaitUntil(() => Shows(text));

        protected static bool Toasted(string text) => Phone.Toasts.Any(t => t.Text == text);

        protected static void SignIn(string user, string password)
        {
            // These labels are the English sign-in texts, matching the culture set above.
            Phone.Type("User name", user);
            Phone.Type("Password", password);
            Phone.Tap("Sign in");
            ViewModel<HomePageViewModel>();
            Phone.Settle();
        }

        public void Dispose()
        {
            // Errors the phone collected during the test fail it here, even when every assertion
            // passed.
            Assert.Empty(Phone.Errors);
            server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
