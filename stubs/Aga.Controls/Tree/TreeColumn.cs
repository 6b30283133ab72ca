// Stands in for the TreeViewAdv library (not served): one column of the tree view, with its header.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    public class TreeColumn : Component
    {
        private int width = 50;
        private string header = string.Empty;
        private SortOrder sortOrder;

        public TreeColumn()
        {
        }

        public TreeColumn(string header, int width)
        {
            this.header = header;
            this.width = width;
        }

        internal TreeViewAdv Owner { get; set; }

        public string Header
        {
            get { return header; }
            set { header = value; Changed(); }
        }

        public int Width
        {
            get { return width; }
            set
            {
                value = Math.Max(MinColumnWidth, value);
                if (width != value)
                {
                    width = value;
                    if (Owner != null)
                        Owner.OnColumnWidthChanged(this);
                }
            }
        }

        public int MinColumnWidth { get; set; }

        public HorizontalAlignment TextAlign { get; set; }

        public SortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; Changed(); }
        }

        /// <summary>
        /// The stub's setter redraws nothing; the library's setter shows or hides the column in its
        /// tree at once.
        /// </summary>
        public bool IsVisible { get; set; } = true;

        private void Changed()
        {
            if (Owner != null)
                Owner.FullUpdate();
        }

        public override string ToString()
        {
            return header;
        }
    }
}
