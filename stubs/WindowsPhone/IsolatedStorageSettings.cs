// 手机运行环境的替身（stand-in）：System.IO.IsolatedStorage.IsolatedStorageSettings。
// 值按键保存，首次使用时从真实隔离存储中的文件载入，Save() 用 DataContractSerializer 写回。
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private IsolatedStorageSettings()
        {
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    applicationSettings.Load();
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { lock (values) return values[key]; }
            set { lock (values) values[key] = value; }
        }

        public bool Contains(string key)
        {
            lock (values) return values.ContainsKey(key);
        }

        /// <summary>每个值存为（类型名，DataContractSerializer 写出的 XML）</summary>
        public void Save()
        {
            var entries = new List<SettingEntry>();
            lock (values)
            {
                foreach (var pair in values)
                {
                    if (pair.Value == null)
                        continue;
                    var serializer = new DataContractSerializer(pair.Value.GetType());
                    var writer = new StringWriter();
                    using (var xml = XmlWriter.Create(writer))
                    {
                        serializer.WriteObject(xml, pair.Value);
                    }
                    entries.Add(new SettingEntry { Key = pair.Key, Type = pair.Value.GetType().AssemblyQualifiedName, Xml = writer.ToString() });
                }
            }
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = store.CreateFile(FileName))
            {
                new DataContractSerializer(typeof(List<SettingEntry>)).WriteObject(stream, entries);
            }
        }

        private void Load()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return;
                List<SettingEntry> entries;
                using (var stream = store.OpenFile(FileName, FileMode.Open))
                {
                    entries = (List<SettingEntry>)new DataContractSerializer(typeof(List<SettingEntry>)).ReadObject(stream);
                }
                foreach (var entry in entries)
                {
                    var serializer = new DataContractSerializer(Type.GetType(entry.Type));
                    using (var xml = XmlReader.Create(new StringReader(entry.Xml)))
                    {
                        values[entry.Key] = serializer.ReadObject(xml);
                    }
                }
            }
        }

        [DataContract]
        public class SettingEntry
        {
            [DataMember]
            public string Key { get; set; }

            [DataMember]
            public string Type { get; set; }

            [DataMember]
            public string Xml { get; set; }
        }
    }
}
