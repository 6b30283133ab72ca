/*
 * Persists a form's control layout as a JSON string under a per-form key in UIConfig.Instance.
 * Register hooks Restore to the form's Load event and Store to its FormClosing event. The Load and
 * Save overrides convert the ControlStateMap to and from JSON.
 */
using System.Windows.Forms;
using Newtonsoft.Json;
using Ranorex.Core.Config;

namespace Ranorex.Controls.Utils.FromStateUtil
{
    using Form = System.Windows.Forms.Form;
    sealed internal class ConfigFormStateStore : FormStateStore
    {
        private ConfigFormStateStore(Control c)
            : base(c)
        {
            key = GetKey(c);
        }

        public static ConfigFormStateStore Register(Form c)
        {
            var s = new ConfigFormStateStore(c);
            c.Load += (_, __) => s.Restore();
            c.FormClosing += (_, __) => s.Store();

            return s;
        }

        protected override ControlStateMap Load()
        {
            var json = UIConfig.Instance.Load<string>(key, null);
            // With nothing stored under the key, restoring uses an empty map and changes no
            // control.
            if (json == null) return new ControlStateMap();
            return JsonConvert.DeserializeObject<ControlStateMap>(json);
        }

        protected override void Save(ControlStateMap m)
        {
            var json = JsonConvert.SerializeObject(m);
            UIConfig.Instance.Save(key, json);
        }

        private static string GetKey(Control c)
        {
            // A form named Main of type MainForm gives "Main[MainForm]"; forms with the same name
            // and type share one stored entry.
            return c.Name + "[" + c.GetType().Name + "]";
        }

        private readonly string key;
    }
}
