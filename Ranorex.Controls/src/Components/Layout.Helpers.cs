/*
 * Keeps named style values in a string-keyed map and copies them onto list views, labels and
 * buttons. `Register` overwrites existing keys and returns the style for chaining. `Resolve`
 * throws when a key is missing or has the wrong type, and `Exists` is the non-throwing check used
 * for optional keys.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Common.Validation;
using Ranorex.Controls.Components.Controls;
using Size = System.Drawing.Size;

namespace Ranorex.Controls.Components
{
	internal class Style : ILayoutStyle
	{
	    private readonly Dictionary<string, object> map = new Dictionary<string, object>();

	    public ILayoutStyle Register(string id, object value)
	    {
	        // Overwrites any earlier value for the same id.
	        map[id] = value;
	        return this;
	    }

	    public bool Exists<T>(string id)
	    {
	        // A stored null counts as absent, since `null is T` is false.
	        return map.ContainsKey(id) && map[id] is T;
	    }

        public T Resolve<T>(string id)
        {
            // Both failures throw a plain `Exception` whose message names the key and the
            // requested type.
            if (!map.ContainsKey(id))
            {
                string templateString = "Control requires a resource named {0} of type {1} to be registered.";
                throw new Exception(String.Format(templateString, id, typeof(T).FullName));
            }
            var value = map[id];
            if (!(value is T))
            {
                string templateString = "Control requires the resource named {0} to be of type {1}.";
                throw new Exception(String.Format(templateString, id, typeof(T).FullName));
            }
            return (T)value;
        }

	    /// <summary>
	    /// Every key read here must be registered with the matching type; the first one missing
	    /// stops the rest from being applied.
	    /// </summary>
	    public void Apply<ItemType>(Controls.RanorexListView<ItemType> listView) where ItemType : class, IItem
	    {
            listView.TextColor = Resolve<Color>("TextColor");
            listView.Font = Resolve<Font>("TextFont");
            listView.BackColor = Resolve<Color>("BackgroundColor");
            listView.View = Resolve<View>("View");
            listView.HintTextColor = Resolve<Color>("HintTextColor");
            listView.HintTextFont = Resolve<Font>("HintTextFont");
            listView.HoverBackgroundColor = Resolve<Color>("HoverBackgroundColor");
            listView.HoverBorderColor = Resolve<Color>("HoverBorderColor");
            listView.ItemPadding = Resolve<int>("ItemPadding");
            listView.SelectionBackgroundColor = Resolve<Color>("SelectionBackgroundColor");
            listView.SelectionBorderColor = Resolve<Color>("SelectionBorderColor");
	    }

	    public void Apply(System.Windows.Forms.Label label)
	    {
	        label.ForeColor = Resolve<Color>("TextColor");
	        label.BackColor = Resolve<Color>("BackgroundColor");
	        label.Font = Resolve<Font>("HeaderTextFont");
	    }

        public void Apply(System.Windows.Forms.Button button, string controlId)
        {
            button.CheckNotNull("button");
            controlId.CheckNotNull("controlId");
            // Keys specific to one control override generic ones. For example, controlId "Dlg" and
            // button name "btnOk" try "Dlg.btnOk.Text" first, then "btnOk.Text".
            var idText = controlId + "." + button.Name + ".Text";
            var baseTextKey = button.Name + ".Text";

            var idHasImage = controlId + "." + button.Name + ".HasImage";
            var baseHasImageKey = button.Name + ".HasImage";

            var idImage = controlId + "." + button.Name + ".Image";
            var baseImageKey = button.Name + ".Image";

            if (Exists<string>(idText))
                button.Text = Resolve<string>(idText);
            else if (Exists<string>(baseTextKey))
                button.Text = Resolve<string>(baseTextKey);

            // The image keys are consulted only when a `HasImage` flag exists. A false flag clears
            // the image, but a registered `Bitmap` then replaces it whatever the flag's value.
            if (Exists<bool>(idHasImage))
            {
                if (!Resolve<bool>(idHasImage)) button.Image = null;
                if (Exists<Bitmap>(idImage)) button.Image = Resolve<Bitmap>(idImage);
            }
            else if (Exists<bool>(baseHasImageKey))
            {
                if (!Resolve<bool>(baseHasImageKey)) button.Image = null;
                if (Exists<Bitmap>(baseImageKey)) button.Image = Resolve<Bitmap>(baseImageKey);
            }
        }
	}
}
