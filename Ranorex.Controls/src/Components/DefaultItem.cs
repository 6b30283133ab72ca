/*
 * Item that pairs display text with an icon; the icon is fixed at construction while `Text` can
 * still be changed.
 */
using System.Drawing;

namespace Ranorex.Controls.Components
{
    internal class DefaultItem : IItem
    {
        private readonly Image icon;
        public DefaultItem(string name, Image icon)
        {
            Text = name;
            this.icon = icon;
        }

        public Image Image { get { return this.icon; } }
        public string Text { get; set; }
    }
}
