/*
 * Saves and loads any object as indented JSON text, which is passed through the wrapper before it
 * is written to the string data store and after it is read back. One lock per instance keeps Load
 * and Save from running at the same time.
 */
using Ranorex.Core.Utils.Xml;
using Ranorex.Common.Extensions;
using Newtonsoft.Json;

namespace Ranorex.Core.Remote.Store
{
    internal sealed class JsonObjectStore : IObjectStore
    {
        readonly IDataStore<string> store;

        readonly IDataWrapper wrapper;

        readonly object lockobj = new object();

        internal JsonObjectStore(IDataStore<string> store, IDataWrapper wrapper)
        {
            this.store = store;
            this.wrapper = wrapper;
        }
        
        public T Load<T>(T defaultValue)
        {
            lock (lockobj)
            {
                // Reloads from the backing store on every call; blank or whitespace-only data
                // returns the given default instead of being deserialized.
                this.store.Load();

                if (this.store.Data.IsNullOrWhiteSpace())
                {
                    return defaultValue;
                }
                else
                {
                    var value = this.wrapper.Unwrap(this.store.Data);
                    return JsonConvert.DeserializeObject<T>(value);
                }
            }
        }

        public void Save<T>(T data)
        {
            lock (lockobj)
            {
                // The data is set before Save is called, so the store writes the newly wrapped
                // text.
                this.store.Data = this.wrapper.Wrap(JsonConvert.SerializeObject(data, Formatting.Indented));
                this.store.Save();
            }
        }
    }
}
