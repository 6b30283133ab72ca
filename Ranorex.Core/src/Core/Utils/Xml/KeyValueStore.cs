/*
 * Stores typed values by key in one XML document. The document is read from the string store on
 * every call and, on Save, rewritten whole and saved back. The wrapper turns the stored text into
 * XML and back, and values go through ValueConverter in both directions. One lock per instance
 * serializes Load and Save on that instance.
 */
using System;
using System.Linq;
using NLog;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Utils.Xml
{
    /// <summary>
    /// Stores values by key as XML (<c>&lt;keyvaluestore&gt;&lt;entry key="..."&gt;value&lt;/entry&gt;...</c>)
    /// in an <see cref="IDataStore{T}"/>; values are converted with <see cref="ValueConverter"/>.
    /// </summary>
    internal sealed class KeyValueStore : IKeyValueStore
    {
        private const string RootName = "keyvaluestore";
        private const string EntryName = "entry";
        private const string KeyName = "key";

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly IDataStore<string> store;
        private readonly IDataWrapper wrapper;
        private readonly object lockObj = new object();

        public KeyValueStore(IDataStore<string> store, IDataWrapper wrapper)
        {
            if (store == null) throw new ArgumentNullException("store");
            if (wrapper == null) throw new ArgumentNullException("wrapper");
            this.store = store;
            this.wrapper = wrapper;
        }

        public T Load<T>(string key, T defaultValue)
        {
            lock (lockObj)
            {
                try
                {
                    // Keys match ignoring case, so a value saved under "Key" is found by
                    // Load("key"), and the first matching entry wins.
                    var entry = FindEntry(LoadDoc(), key);
                    if (entry == null)
                        return defaultValue;
                    return ValueConverter.FromString<T>(entry.InnerText);
                }
                catch (Exception ex)
                {
                    // Any failure, including an unreadable document or a value that ValueConverter
                    // cannot convert to T, is logged and yields defaultValue.
                    logger.Warn(ex, "Could not load value '" + key + "'.");
                    return defaultValue;
                }
            }
        }

        public void Save<T>(string key, T valuedata)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (lockObj)
            {
                XmlDoc doc;
                try
                {
                    doc = LoadDoc();
                }
                catch (Exception ex)
                {
                    logger.Warn(ex, "The key value store could not be read and is written anew.");
                    // Starting from an empty document here drops every entry the unreadable data
                    // held, so only the entry being saved is kept.
                    doc = new XmlDoc(RootName);
                }

                var entry = FindEntry(doc, key);
                if (entry != null)
                    doc.Children.Remove(entry);
                // A null value only removes the entry, so a later Load for that key returns its
                // default.
                if (valuedata != null)
                {
                    entry = doc.AddElementChildWithCData(EntryName, ValueConverter.ToString(valuedata));
                    entry[KeyName] = key;
                }

                store.Data = wrapper.Wrap(doc.ToXmlString(XmlFormattingMode.Multiline));
                store.Save();
            }
        }

        private XmlDoc LoadDoc()
        {
            store.Load();
            var data = wrapper.Unwrap(store.Data);
            // An empty or whitespace store, such as a file that does not exist yet, counts as a
            // document with no entries.
            if (string.IsNullOrWhiteSpace(data))
                return new XmlDoc(RootName);
            return XmlDoc.CreateFromString(data);
        }

        private static XmlNode FindEntry(XmlNode doc, string key)
        {
            if (doc.Children == null)
                return null;
            // Only direct children named entry are searched.
            return doc.Children.FirstOrDefault(n => n.Name == EntryName && string.Equals(n[KeyName], key, StringComparison.OrdinalIgnoreCase));
        }
    }
}
