// Stands in for Prism's navigation parameters, navigation result and the view model lifecycle
// interfaces (Prism.Navigation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Prism.Navigation
{
    public interface INavigationParameters
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        object this[string key] { get; }

        T GetValue<T>(string key);
    }

    public class NavigationParameters : INavigationParameters, IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        /// <summary>
        /// The value of the first entry with the key, or null.
        /// </summary>
        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        /// <summary>
        /// A missing key gives default(T); a value of another type is converted to T (or to the
        /// type under a Nullable T).
        /// </summary>
        public T GetValue<T>(string key)
        {
            var value = this[key];
            if (value == null || value is T)
            {
                return value == null ? default : (T)value;
            }
            return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    internal class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }
}
