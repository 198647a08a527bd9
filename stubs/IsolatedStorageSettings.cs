// Stand-in of the phone's IsolatedStorageSettings: the values are kept in the file
// __ApplicationSettings, written by Save with DataContractSerializer (the values' types on the
// first line), and read back when a new process first asks for them. The environment variable
// PHONE_ISOLATED_STORAGE names the folder (default: IsolatedStore in the working folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private static IsolatedStorageSettings applicationSettings;
        private Dictionary<string, object> values = new Dictionary<string, object>();

        private IsolatedStorageSettings()
        {
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                // The file is read only on the first access after Unload, which stands for a new
                // process starting; the phone's own IsolatedStorageSettings has no Unload member,
                // so there the settings stay loaded for the life of the process.
                if (applicationSettings == null)
                    applicationSettings = Load();
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public void Save()
        {
            Type[] types = values.Values.Select(value => value.GetType()).Distinct().ToArray();
            Directory.CreateDirectory(Folder);
            using (StreamWriter file = new StreamWriter(FileName))
            {
                file.WriteLine(string.Join("\t", types.Select(type => type.AssemblyQualifiedName).ToArray()));
                file.Flush();
                using (XmlWriter writer = XmlWriter.Create(file))
                {
                    new DataContractSerializer(typeof(Dictionary<string, object>), types).WriteObject(writer, values);
                }
            }
        }

        /// <summary>
        /// Forgets what was read, as a process that ends does.
        /// </summary>
        internal static void Unload()
        {
            applicationSettings = null;
        }

        private static IsolatedStorageSettings Load()
        {
            IsolatedStorageSettings settings = new IsolatedStorageSettings();
            if (!File.Exists(FileName))
                return settings;
            using (StreamReader file = new StreamReader(FileName))
            {
                Type[] types = file.ReadLine().Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(name => Type.GetType(name, true)).ToArray();
                using (XmlReader reader = XmlReader.Create(file))
                {
                    settings.values = (Dictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>), types).ReadObject(reader);
                }
            }
            return settings;
        }

        private static string Folder
        {
            get { return Environment.GetEnvironmentVariable("PHONE_ISOLATED_STORAGE") ?? "IsolatedStore"; }
        }

        private static string FileName
        {
            get { return Path.Combine(Folder, "__ApplicationSettings"); }
        }
    }
}
