// Stand-in for the Prism.Forms package (not served here): navigation parameters, the aware
// interfaces and the navigation service the view models call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        T GetValue<T>(string key);
    }

    /// <summary>
    /// Keys are compared ordinally; like Prism, a null key may be stored and looked up.
    /// </summary>
    public class NavigationParameters : INavigationParameters
    {
        readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value) => entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => entries.Any(e => string.Equals(e.Key, key, StringComparison.Ordinal));

        /// <summary>
        /// A missing key gives default(T); a stored value of another type is converted, so an
        /// enum reads as its number and a number reads as text.
        /// </summary>
        public T GetValue<T>(string key)
        {
            foreach (var entry in entries)
            {
                if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                {
                    return (T)Convert(entry.Value, typeof(T));
                }
            }
            return default;
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string)) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (target.IsEnum) return Enum.ToObject(target, value is string s ? Enum.Parse(target, s) : value);
            return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => entries.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface INavigatingAware
    {
        void OnNavigatingTo(INavigationParameters parameters);
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatingAware, INavigatedAware
    {
    }

    public interface INavigationService
    {
        Task NavigateAsync(string name);
        Task NavigateAsync(string name, INavigationParameters parameters);
        Task NavigateAsync(Uri uri, INavigationParameters parameters, bool? useModalNavigation, bool animated);
        Task GoBackAsync();
    }

    public static class INavigationServiceExtensions
    {
        /// <summary>
        /// The names of the pages from the main page down to the calling page, as "/A/B/C".
        /// </summary>
        public static string GetNavigationUriPath(this INavigationService navigationService)
        {
            return "/" + string.Join("/", Common.PageNavigationService.PathTo(((Common.PageNavigationService)navigationService).Page));
        }
    }
}
