/*
 * PersistentDataStorage saves and loads values in the application's isolated-storage settings,
 * keyed by a string token. Backup writes and saves at once, rejecting null; Restore reads the
 * value back, cast to the caller's type.
 */
using System.IO.IsolatedStorage;

namespace groupSMS
{
    public class PersistentDataStorage
    {
        public bool Backup(string token, object value)
        {
            // Returns false and writes nothing, so null can never be stored under a token.
            if (value == null)
            {
                // don't persist null values
                return false;
            }

            IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;
            // Add would throw on an existing key, so an existing token is overwritten through the
            // indexer.
            if (appSettings.Contains(token))
            {
                // replace old value with new value
                appSettings[token] = value;
            }
            else
            {
                // add new value
                appSettings.Add(token, value);
            }

            // persist running values to isolated storage
            appSettings.Save();
            return true;
        }

        public T Restore<T>(string token)
        {
            var appSettings = IsolatedStorageSettings.ApplicationSettings;
            if (appSettings.Contains(token))
            {
                // The stored object must really be a T; a boxed int read as long, for example,
                // throws InvalidCastException.
                return (T)appSettings[token];
            }
            else
            {
                // A missing token yields null for reference types and zero or false for value
                // types.
                return default(T);
            }
        }
    }
}
