using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Infralution.Licensing;
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Core;
using Ranorex.Core.Controls;
using Ranorex.Libs;
using LogManager = NLog.LogManager;

namespace Ranorex.Controls
{
    using Form = System.Windows.Forms.Form;
    using Button = System.Windows.Forms.Button;
    using Container = System.ComponentModel.Container;
    using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
    /// <summary>
    /// Describes a dialog box containing information about Ranorex.
    /// </summary>
    public class AboutBox : Form
    {
        /// <summary>
        /// Class-wide NLog logger; used only to record an exception thrown while building the
        /// picture window.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Form height right after InitializeComponent. SetHeight always starts from this value, so
        /// calling it more than once never shrinks the form further.
        /// </summary>
        private readonly int initialHeight;
        /// <summary>
        /// Designer height of the plugin list; subtracted from the form height when the list is
        /// hidden and restored on every SetHeight call.
        /// </summary>
        private readonly int listViewPluginsInitialHeight;
        private readonly Point listViewPluginsInitialLocation;

        /// <summary>
        /// Holds the context menu, so Dispose releases it together with the form.
        /// </summary>
        private IContainer components;
        private Button buttonClose;
        private Label labelRanorexVersionLeft;
        private Label labelRanorexVersion;
        private Label labelCopyright;
        private ListView listViewPlugins;
        private ColumnHeader columnHeaderPluginName;
        private ColumnHeader columnHeaderPluginDescription;
        private Label labelRuntimeVersionLeft;
        private Label labelRuntimeVersion;
        private ContextMenuStrip contextMenuStripPlugins;
        private ToolStripMenuItem toolStripMenuItemPluginEnabled;
        private PictureBox pictureBox;
        private PictureBox sharpdeveloplogo;
        private Button showLicenseInfo;
        private Label labelMachineNameRight;
        private Label labelMachineNameLeft;
        private Label labelServerBranch;

        internal AboutBox()
        {
            InitializeComponent();

            Icon = Ranorex.Core.CoreResources.RanorexIcon;

            // Captured before the first SetHeight. At this point the list has no items, so that
            // call hides the list and shrinks the form, and Load restores the full height once
            // plugins are added.
            initialHeight = Height;
            listViewPluginsInitialHeight = listViewPlugins.Height;
            listViewPluginsInitialLocation = listViewPlugins.Location;

            SetHeight();
        }

        /// <summary>
        /// Show the Ranorex 'About Dialog Box' modal to the owner with StartPosition CenterParent.
        /// </summary>
        /// <param name="owner">Any object that implements System.Windows.Forms.IWin32Window representing the top-level window that will own the modal dialog box.</param>
        /// <returns>Dialog box result.</returns>
        public static DialogResult ShowModal(IWin32Window owner)
        {
            // With no owner there is no parent to center on, so the Windows default location is
            // used instead.
            return ShowModal(owner, owner != null ? FormStartPosition.CenterParent : FormStartPosition.WindowsDefaultLocation);
        }

        /// <summary>
        /// Show the Ranorex 'About Dialog Box' modal to the owner with the given StartPosition.
        /// </summary>
        /// <param name="owner">Any object that implements System.Windows.Forms.IWin32Window representing the top-level window that will own the modal dialog box.</param>
        /// <param name="startPosition">One of the FormStartPosition values indicating the starting position of the form.</param>
        /// <returns>Dialog box result.</returns>
        public static DialogResult ShowModal(IWin32Window owner, FormStartPosition startPosition)
        {
            // The using block disposes the form, its controls and its context menu after
            // ShowDialog returns, because closing a modal form only hides it.
            using (var dialog = new AboutBox())
            {
                dialog.StartPosition = startPosition;
                return dialog.ShowDialog(owner);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // The About bitmap is stretched to the client width when the form is wider than the
            // image; otherwise it is drawn unscaled.
            var image = (Bitmap)Imaging.BitmapMemoryPressure.Add(Core.CoreResources.About);
            var cb = ClientSize;
            if (cb.Width <= image.Width)
            {
                // The single-int Point constructor takes X from the low 16 bits of the value. This
                // branch runs only when the client is no wider than the image, so the offset is
                // zero or negative. For example, a width of 400 and an image of 500 gives -50,
                // which shifts the image left so its middle sits in the middle of the form.
                e.Graphics.DrawImageUnscaled(image, new Point((ClientSize.Width - image.Width)/2));
                return;
            }
            // Example: a client width of 600 and a 400x200 image give a scale of 1.5, so the image
            // is drawn 600x300 from the top-left corner.
            var scale = (double)cb.Width/image.Width;
            var height = (int)(image.Height*scale);
            e.Graphics.DrawImage(image, 0, 0, cb.Width, height);
        }

        /// <summary>
        /// Returns a uniformly random ordering of 0..l-1. Each step draws a random element from the
        /// remaining pool and removes it. For l = 3: the pool is {0,1,2}; drawing index 1 gives
        /// w[0] = 1 and leaves {0,2}, and so on. For l = 0 the result is an empty array.
        /// </summary>
        private static int[] RndPerm(int l, Random rnd)
        {
            int r;
            var v = new List<int>();
            var w = new int[l];
            for(r=0; r<l; ++r)
            {
                v.Add(r);
            }
            for(r=0; r<l; ++r)
            {
                int p = rnd.Next(v.Count);
                w[r] = v[p];
                v.RemoveAt(p);
            }
            return w;
        }

        /// <summary>
        /// Returns null when Tag is not a FlavorPlugin. Callers can then tell rows with nothing to
        /// toggle (null) from disabled flavor plugins (false).
        /// </summary>
        private static bool? AllFlavorsEnabled(ListViewItem lvItem)
        {
            return (lvItem.Tag as FlavorPlugin)?.Enabled;
        }

        /// <summary>
        /// ShowModal returns Cancel for this button in any case, because InitializeComponent sets
        /// its DialogResult to Cancel and makes it both the Accept and the Cancel button.
        /// </summary>
        void buttonClose_Click(object sender, EventArgs e)
        {
            // close modal dialog
            Close();
        }

        void AboutBox_Load(object sender, EventArgs e)
        {
            // Requires this assembly to carry an AssemblyCopyrightAttribute; with none, cAttrs[0]
            // throws and Load fails.
            var cAttrs = GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
            labelCopyright.Text = ((AssemblyCopyrightAttribute)cAttrs[0]).Copyright;
            labelRanorexVersion.Text = "13.1.0-git.007b3b13";
            labelRuntimeVersion.Text = Environment.Version.ToString();
            labelMachineNameRight.Text = Environment.MachineName;

            // Each loaded plugin becomes one two-column row (display name, description). The
            // plugin object is kept in Tag, where UpdateItem and the context menu handlers read
            // it.
            foreach (var plugin in PluginManager.Instance.LoadedPlugins.Values)
            {
                var lvItem = new ListViewItem(new[] { plugin.DisplayName, plugin.Description }) { Tag = plugin };
                UpdateItem(lvItem);
                listViewPlugins.Items.Add(lvItem);
            }

            // Runs again after filling, so the list becomes visible and the form regains its full
            // height when at least one plugin is loaded.
            SetHeight();
        }

        /// <summary>
        /// Grays only flavor plugins that are disabled. Non-flavor rows (null) and enabled ones
        /// keep the list's normal color.
        /// </summary>
        private void UpdateItem(ListViewItem lvItem)
        {
            lvItem.ForeColor = AllFlavorsEnabled(lvItem) == false
                                   ? Color.Gray
                                   : listViewPlugins.ForeColor;
        }

        /// <summary>
        /// Rebuilds the layout from the values captured in the constructor, so any number of calls
        /// gives the same result for the same item count. An empty list is hidden, and the form
        /// loses the list height plus its vertical margin.
        /// </summary>
        private void SetHeight()
        {
            var height = initialHeight;
            listViewPlugins.Location = listViewPluginsInitialLocation;
            if (listViewPlugins.Items.Count <= 0)
            {
                listViewPlugins.Visible = false;
                height -= listViewPluginsInitialHeight + listViewPlugins.Margin.Vertical;
            }
            else
            {
                listViewPlugins.Visible = true;
            }

            Height = height;
            // Reset after the form height changes, so the list ends at its designer height however
            // the form resize affected it.
            listViewPlugins.Height = listViewPluginsInitialHeight;
        }

        /// <summary>
        /// Builds and shows a top-most borderless window: a header holding the About bitmap above a
        /// grid of 96-pixel tiles. The tiles are filled from the byte arrays in the embedded
        /// resource set, padded with fallback data, and a timer shuffles them. Any exception during
        /// construction is caught and logged at Info level, so the dialog keeps working.
        /// </summary>
        private void OnPictureClick()
        {
            try
           {
                // Load the images needed for the full display
                var resources = GetData();
                // Fallback image data for grid cells beyond the number of resources. It is cloned
                // for each use because the loop below changes the bytes in place.
                byte[] defres = Convert.FromBase64String(
"pYKlulpKEBwTHFpbW1taOlo6Wlqlu1oiHyIzPFpaFxdacFpaWlJaXFtrWlhaWlpLWlpaDFlbWl9a" +
"WlpbWlpaMllZWltaWlpbWlpaWgtKWltaWlpbW1paWgtLWl5aWlpbWlpUmQtIWl5aWlpbWlpUmVpa" +
"WloKOzM0LnQUHw56LGl0b3RiWlpaW9z6Wlrr1aWBWhlaUlxcXVxfUl1dXVNTUlBWTldWUVFWQ0hJ" +
"VU5HQEVER0BGRnp+dH16eHZ5RkZybXN2amtubm5FfWNnYmhmdGluaKWBWhlbU1NTVlFWQldXQmh7" +
"RntoaGhoaGhoaGhoaGhoaGhoaGhoaGhoaGhoaGhoaGhoaGhoaGhoaGhoaGhoaGhoaGhoaKWaWktS" +
"WjVaAFlbeFpYS1tZS1ulnlpFWlpbX1tbW1tbW1paWlpaWlpaW1hZXl9cXVJTUFGlnlrvSlpYW1lZ" +
"WF5ZX19eXlpaWydbWFlaXktfSHtrG1xJCztdeCtOaNvL+1J5GOubTwiLqn5pOCjYU1BMTUJDQH98" +
"fXJzcG5vbG1iY2AZHh8cHRITEAkODwwNAgMAOT4/PD0yMzApLi8sLSIjINne39zd0tPQyMnOz8zN" +
"wsPA+Pn+//z98vPw6Onu7+zt4uPgmJmen5ydkpOQiImOj4yNgoOAu7i5vr+8vbKzsKuoqa6vrK2i" +
"o6ClnlpFW1pZW1tbW1tbW1tbWlpaWlpaW1hZXl9cXVJTUFGlnlrvS1pYW1heXlleXV9eXlpbWC1a" +
"W1hZS15fe2tcSBsLXTsrSXho21JOGMv765tTeWkIqk84KItQTH5uu3+rTUJDQHx9cnNwb2xtYmNg" +
"GR4fHB0SExAJDg8MDQIDADk+Pzw9MjMwKS4vLC0iIyDY2d7f3N3S09DIyc7PzM3Cw8D4+f7//P3y" +
"8/Do6e7v7O3i4+CYmZ6fnJ2Sk5CIiY6PjI2Cg4C4ub6/vL2ys7Coqa6vrK2io6ClgFpWWVtaWEtZ" +
"S1plWq4AcvjaUHL42lBwl+TFLyhpRnYNoZ3boI/r+gfLx6rVOJ2mcll00OdsyyFSk9EiR4q9rvB+" +
"ShJ5XixuWgsfTloLH05aCx9OWi/03RaLjG8D9A0pxBhE0a+t8ABH+sSykLlzTXmxgOAwWhTO7gsa" +
"XwjkiTvnGBJRdT1Zo6CPgHJZ08RTd/wy/kI/8rH+jTde7OQg1cRk5LEGh1pOCx9aTgsfWi6AUF+J" +
"7S09faAPxxiIMYEJTkDfl9m0XZTsApG5iUh5dGVQ9/qSQRWBh0bVsQDOW5+iG2/Ro69R0YVIsA1T" +
"P/OVMOpubPDIeEZXnztXxftPXdnmKXz7u6VaVOTxMyW8sAv+GQoiORI8xTN/KlS/lIybgk652Yjs" +
"pnP8h7PrsVi0dXaGMO1tSyaatNeBcCJmPYqpAmxkRo87qj3brq3ugS/8BwETI0XCxeEOHFYpxkZI" +
"YDzabrfmOzZ43EEyb2cUqLi8t3jtUVCQHmjOKciS2066VseeS8bGjRn9hNcYnHH7NSs15WPQvHlG" +
"0ht62P2GL7Ig2BuXKpO7gdKuMvqO5mls+pPyhQZ5g4T+bWykPrSyi+yumj80K3p52hu9Rx3et28R" +
"d197j/zME57oQp6o0z4S0UlA4dXmmypTvcS981qNw17qk0OykB8rb4EXetBTfmdPE/R82lAQAHJa" +
"+NByWRUe4UytHH1iEyKV+7cHZyrv5fwxcJDqB2xCKuhEpVoAWoH4yikRGl9OD1GnFEF/cZmXg101" +
"91oNjTSeDIU9CamTjYMxxv2XaYYQiJIotiNukFpzaxEfWk4LDa6XY/X/kT4Y3bxk5I5akUdsMbyQ" +
"puvU9CX99y4M4Dfv+l9KaaVaJ+NlpzDvQHYyS05w8ppY472rR6+c7yM9/7NYrISYMrrmzodShmFw" +
"60v7QifwkBQDILo+il0dHyltJH3kNxkI2R2LjKR3dt/hLeCowuMaoXgH/mFfP2VrG8hcILgneZ9s" +
"gITwd/a4dzd8wzXynyoBX8wMyl9x1Gu/vfUmOdBahfI979izLJdA7fu0ZUC7OKvdgXWmY/eUiAMz" +
"qLMAz4+WWAiSXhdVliBcejSdRj6IB7Ggt43TZkZ0br2J9rX0viu/BM10xT3L2Bb7Dlyygl+cDqma" +
"kly8+/iTNFbqSX4Z8rTluQMPhwxc6//eVy9YuyDg1IS42mty+NBaJmtmqX4SaJYqcevs7REBLt9g" +
"crGwJzFBmayB/si/3YejDbGFpqGMp1pPkfTL9LMgjP1s1C6t7o60CLwN4S2HNLtIbYDQa3pw0BwD" +
"KimODi2kaNEQq+bgd7JlPUA2DStSd//EPCzIHzXMap0yUua3uWbEHzCGIsUd7Orp523YMjUj70yL" +
"5rVlQ6NLWzyavrorhNpo/Isvh2ULjH6LBJu3rzNelDS+LzEDJu/W6PDzSFhLFIgJyiO90KwETo7m" +
"Yyc5fN6szUof/xn8EO3obj8eFp8/QQ/tSefo5XU0Hy8ALPkz8QN/v9axblQSVlteSioO2ZJ62FJm" +
"2Gow+qtEyC49j5+FoFAQOzNm7JIrfcwNNG09JZHWL/pUFJW7r5OILjdpCuLYEnfu4adks/h+TamW" +
"Ij5eIHk9Z1RrwOzgTdB0rzVXkyV8zOzAZpaobmgSBL1q5jusz1tVl60ohxWXnFSHldEuEWGt6cSq" +
"9svgnXbYU0BCx+vfIxi2HGNGaVmSr08iMOwcIYImtYQC8O+agCQaDSq3lVnsMli3e1rYVXqNdze4" +
"nOWrxM39AyNosw2gYTALlgve16n6Bj7WWPXGS8X/Lw5bkzDMBTnhcPmtNal9og9wsC/BNWSbwlXE" +
"dcInYY13Gkc0yU3J/Jhh6oYlQOEW0ywY0aePWMUaRg+3gbNFSLSvU67nHDFzLjEiDLCMlBOayhdr" +
"c95evthVWVnWuXlmv+Tb9jMNQGzxKKD33mQHos4z6n+WjPwh22hz1v7DQSJ/TsoavUP1AvjaY8Ve" +
"ghEz/YWVao5tBIVnmjca+s+bDwq/S0odx+OD1ta+qBJGrqA/iKYSB1N5lMspKuChxFING+v5nTaQ" +
"e8mGtK31HfBswBfPz6+Ptmvj4+B5l8wTBBgaft9B04D6yBj0WpO42mJBwTGBBVCiwZiX/oSV8rAJ" +
"hKfMDu083A/iPHN5EdfT7mV70mV9WqvBiUHnTQmNt7+J9bSAoJxf7siAh/4DBzg+PzxZMEa6v5Jd" +
"ZzHk+NpmtZgAT75A9d71/RzdtoRMERM7yENPiBWHSFOB7kvYbMxXjdZYHfgLH1p5cj9wHBtCb56R" +
"Q9A91tQP0KQPgYwG4CDmlJ5Vw9P6VaWD");

                // Determine the size of the grid
                int pWidth = 96, pHeight = pWidth; // size of the small images
                // Header height in pixels; the tile grid starts below it.
                int hHeight = 134; // height of the About Picture
                // Example: 20 resources give ceil(sqrt(20)·16/11) = ceil(6.5) = 7 columns, then
                // (19)/7+1 = 3 rows, so 21 cells with one fallback tile. With no resources the
                // column count is 0, the row calculation divides by zero, and the catch below logs
                // it.
                int entriesCount = resources.Length; // number of available images
                //   Put the images on a grid with aspect ration 16:11
                int columnCount = (int)Math.Ceiling(Math.Sqrt(entriesCount) * 16.0 / 11.0);
                   //   but don't let it be wider than the display
                var screen = Screen.FromControl(this);
                // Limits the columns to as many 96-pixel tiles as fit in the working-area width of
                // the screen that shows this dialog.
                columnCount = Math.Min(columnCount, screen.WorkingArea.Width / pWidth);
                   //   and don't let it be higher than the display (minus the space needed for the picture)
                int rowCount = (entriesCount - 1) / columnCount + 1;
                // Limits the rows so the header and the rows fit the working-area height. When
                // this drops rows, there are fewer cells than images and the timer never stops.
                rowCount = Math.Min(rowCount, (screen.WorkingArea.Height - hHeight) / pHeight);

                // Create a form which will later hold the small images
                var frm = new Form
                {
                    ShowInTaskbar = false,
                    FormBorderStyle = FormBorderStyle.None,
                    AutoScaleMode = AutoScaleMode.None,
                    TopLevel = true,
                    TopMost = true,
                    StartPosition = FormStartPosition.CenterScreen,
                    BackgroundImageLayout = ImageLayout.None,
                    BackColor = Color.Pink,
                    TransparencyKey = Color.Pink,
                    Icon = CoreResources.RanorexIcon,
                    Text = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String("")),
                    ClientSize = new Size(2 + columnCount * pWidth, hHeight + 1 + rowCount * pHeight)
                };

                // Draw a line around the area of the small images
                frm.Paint += (s, arg) =>
                    arg.Graphics.DrawRectangle(Pens.Gray, new Rectangle(0, hHeight - 1, 1 + columnCount * pWidth, 1 + rowCount * pHeight));

                // Close the form on click
                frm.Click += (s, e) => frm.Close();

                // Create the About picture
                var apb = new PictureBox();
                // The header box takes the bitmap's width but is forced to hHeight. It is centered
                // horizontally in a client area that is 2 pixels wider than the grid, to leave
                // room for the 1-pixel frame.
                var bmp = (Bitmap)Imaging.BitmapMemoryPressure.Add(CoreResources.About);
                apb.ClientSize = bmp.Size;
                apb.Height = hHeight;
                apb.BackgroundImage = bmp;
                apb.BackgroundImageLayout = ImageLayout.Center;
                apb.BackColor = Color.White;
                apb.Location = new Point((frm.ClientSize.Width - apb.Width) / 2, 0);

                // Draw a line around the area above the images
                apb.Paint += (s, arg) =>
                    {
                        // The rectangle reaches 100 pixels past the bottom of the control, so only
                        // the top, left and right edges are drawn. The grid frame's top line, at
                        // hHeight-1, serves as the bottom edge.
                        var r = apb.ClientRectangle;
                        arg.Graphics.DrawRectangle(Pens.Gray, new Rectangle(0, 0, r.Width - 1, r.Height + 100));
                        // The caption is drawn in white italic text at y = 90. Its left edge,
                        // (width − text width − 150)/2 + 5, places it 70 pixels left of center.
                        // The font is created and disposed on each paint.
                        var text = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String("QnV5IHRoZSBTcHksIE9yZGVyIHRoZSBSZWNvcmRlciE\u003D"));
                        using var f = new Font("Segoe UI", 9f, FontStyle.Italic);
                        var size = arg.Graphics.MeasureString(text, f);
                        arg.Graphics.DrawString(text, f, Brushes.White,
                                                    (apb.Width - size.Width - 150) / 2 + 5, 90);
                    };

                // Put the images in an array
                int shownCount = rowCount * columnCount;
                // Sized to at least the cell count, so every cell has an image. When there are
                // more resources than cells, all of them are still loaded so the timer can rotate
                // the extra ones in.
                var arrRes = new Bitmap[Math.Max(shownCount, resources.Length)];
                for (int i = 0; i < arrRes.Length; ++i)
                {
                    // Resource arrays are changed in place by XOR with 90 before decoding. The
                    // fallback is cloned first, so each padding slot decodes its own copy.
                    byte[] res = i < resources.Length ? resources[i] : (byte[])defres.Clone();
                    for (int j = 0; j < res.Length; ++j)
                        res[j] ^= 90;
                    // The MemoryStream is not disposed, because an image made by Image.FromStream
                    // needs its stream to stay open for the image's lifetime.
                    arrRes[i] = (Bitmap)Imaging.BitmapMemoryPressure.Add(
                                         (Bitmap)Image.FromStream(
                                                  new MemoryStream(res)));
                }

                // Make the initial arrangement of the images
                var rnd = new Random();
                // wRnd is the final arrangement that the tiles settle into one by one.
                int[] wRnd = RndPerm(arrRes.Length, rnd);

                // Create the small images with the requested arrangement
                PictureBox[] pbs = new PictureBox[shownCount];
                // Cell i lies in row i / columnCount and column i % columnCount, offset by the
                // 1-pixel frame and the header. With 7 columns, i = 9 gives row 1, column 2, at
                // location (193, 230).
                for (int i = 0; i < shownCount; ++i)
                {
                    var pb = new PictureBox
                    {
                        BackgroundImageLayout = ImageLayout.Zoom,
                        Size = new Size(pWidth, pHeight),
                        BackgroundImage = arrRes[wRnd[i]],
                        BackColor = Color.White,
                        Location = new Point(1 + i % columnCount * pWidth,
                                             hHeight + pHeight * (i / columnCount))
                    };
                    pbs[i] = pb;
                    frm.Controls.Add(pb);

                    // Close the form on click
                    pb.Click += (s, e) => frm.Close();
                    pb.Name = $"pb{i:000}";
                }
                // Added after the tiles; the header and the grid do not overlap.
                frm.Controls.Add(apb);

                // Start the random changes at the small images
                var tt = new Timer { Interval = 10, Enabled = true };
                // ppcnt counts the tiles already settled; pcnt counts ticks since ppcnt last
                // advanced.
                int ppcnt = 0, pcnt = 0;
                tt.Tick += (s, arg) =>
                {
                    // A fresh random ordering each tick supplies the flickering images.
                    int[] vRnd = RndPerm(arrRes.Length, rnd);
                    // While the grid is still settling, tiles before ppcnt stay fixed, tile
                    // ppcnt-1 is set to its wRnd image, and every later tile gets a random image.
                    // The result is a left-to-right, row-by-row settling effect.
                    if (ppcnt <= shownCount)
                        for (int i = Math.Max(ppcnt - 1, 0); i < shownCount; ++i)
                            pbs[i].BackgroundImage = arrRes[(i >= ppcnt ? vRnd[i] : wRnd[i])];
                    // After settling, when there are more images than cells, each tick puts a
                    // random image into cell ppcnt % shownCount. It also sets the previous cell to
                    // the wRnd entry at (ppcnt-1) modulo the image count, so images outside the
                    // first grid cycle into view over time.
                    if (ppcnt >= shownCount && shownCount < entriesCount)
                    {
                        pbs[ppcnt % shownCount].BackgroundImage = arrRes[vRnd[ppcnt % arrRes.Length]];
                        pbs[(ppcnt - 1) % shownCount].BackgroundImage = arrRes[wRnd[(ppcnt - 1) % arrRes.Length]];
                    }
                    // The check passes when pcnt was 6, so ppcnt advances once every 7 ticks.
                    if (pcnt++ > 5)
                    {
                        ppcnt++;
                        pcnt = 0;
                    }
                    // The timer stops only when every image fits in the grid and all cells have
                    // settled; otherwise it keeps running.
                    if (ppcnt > shownCount && shownCount >= entriesCount) tt.Enabled = false;
                };

                // Show the nonsense
                frm.Show(this);
            }
            catch (Exception ex)
            {
                // The message lambda is evaluated only if Info logging is enabled.
                logger.Info(() => $"EasterEgg failed. {ex}");
            }
        }

        private void contextMenuStripPlugins_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Canceled by default, so the menu opens only for a selected row whose Tag is a
            // FlavorPlugin. Its text then names the action a click will perform.
            e.Cancel = true;
            var lvItems = listViewPlugins.SelectedItems;
            if (lvItems.Count > 0)
            {
                var lvItem = lvItems[0];
                var flavorsEnabled = AllFlavorsEnabled(lvItem);
                if (flavorsEnabled != null)
                {
                    toolStripMenuItemPluginEnabled.Text = flavorsEnabled.Value
                                                              ? CoreResources.DisableTemporarilyText
                                                              : CoreResources.EnableText;
                    e.Cancel = false;
                }
            }
        }

        private void toolStripMenuItemPluginEnabled_Click(object sender, EventArgs e)
        {
            var lvItems = listViewPlugins.SelectedItems;
            if (lvItems.Count > 0)
            {
                var lvItem = lvItems[0];
                // Rows without a FlavorPlugin tag are ignored; the menu's Opening handler already
                // keeps the menu closed for them.
                var flavorPlugin = lvItem.Tag as FlavorPlugin;
                if (flavorPlugin != null)
                {
                    // toggle flavors temporarily during this session
                    flavorPlugin.Enabled = !flavorPlugin.Enabled;
                    UpdateItem(lvItem);
                }
            }
        }

        /// <summary>
        /// Wired to the picture's DoubleClick event in InitializeComponent, not to Click.
        /// </summary>
        private void pictureBox_Click( object sender, EventArgs e)
        {
            OnPictureClick();
        }

        private void showLicenseInfo_Click(object sender, EventArgs e)
        {
            // The licensing form is shown without blocking. Copying TopMost from the owner keeps
            // it from opening behind a top-most owner window.
            var activationForm = LicenseInfo.CreateLicensingForm();
            if (Owner != null)
            {
                activationForm.TopMost = Owner.TopMost;
            }
            activationForm.FormClosing += (s, ev) =>
            {
                // The licensing API seems to internally return Cancel, even when license information has been entered correctly.
                // So we overwrite the result to be OK.
                if (activationForm.DialogResult == DialogResult.Cancel || activationForm.DialogResult == DialogResult.None)
                {
                    // Because of this rewrite, FormClosed sees OK for every close that would
                    // otherwise report Cancel or None.
                    activationForm.DialogResult = DialogResult.OK;
                }
            };

            activationForm.Show();

            // Subscribing after Show is enough here, because FormClosed is raised only when the
            // user later closes the form.
            activationForm.FormClosed += (s, ev) =>
            {
                if (activationForm.DialogResult == DialogResult.OK)
                {
                    // execute license checks again
                    LicenseInfo.PerformPostLicensingActivity();
                }
            };
        }

        #region developer
        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled only where
        /// DIAGNOSTICS_ON is defined.
        /// </summary>
        [Conditional("DIAGNOSTICS_ON")]
        private void EnableDiagnostics()
        {
            labelServerBranch.Visible = true;
            labelServerBranch.Text = "";
        }
        #endregion

        /// <summary>
        /// Three Ctrl+Shift shortcuts while the plugin list has focus: F lists the feature flag
        /// names, E shows the licensing epoch, and T opens the telemetry monitor.
        /// </summary>
        private void listViewPlugins_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Shift && e.Control && e.KeyCode == Keys.F)
            {
                // Clear removes the columns as well as the items, so the view switches to List to
                // show the single-column entries. The new rows have no Tag, so the context menu
                // stays closed afterwards.
                listViewPlugins.Clear();
                listViewPlugins.View = View.List;
                FeatureFlags.Names.ForAll(f => listViewPlugins.Items.Add(f));
            }
            if (e.Shift && e.Control && e.KeyCode == Keys.E)
            {
                listViewPlugins.Clear();
                listViewPlugins.View = View.List;
                var epoch = LicensingSystem.Config.ClientEpoch;
                // The epoch counts months from 101: the year is (epoch − 101) / 12 plus the base
                // year, and the month is (epoch − 101) % 12 + 1. An epoch of 101 maps to month 1
                // of the base year, and each further 12 add one year.
                var year = (epoch - 101) / 12 + 2009;
                var month = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName((epoch - 101) % 12 + 1);
                listViewPlugins.Items.Add($"epoch: {epoch} = {month}/{year}");
            }
            if (e.Shift && e.Control && e.KeyCode == Keys.T)
            {
                // The as cast yields null when CoreEvents does not implement
                // ICoreEventTelemetryDataAccess.
                new CoreEventTelemetryMonitor(RxTelemetry.Client.CoreEvents as ICoreEventTelemetryDataAccess).Show();
            }
        }

        /// <summary>
        /// Collects every byte[] value from the invariant-culture set of the named embedded
        /// resource and skips values of any other type. The order follows the resource set's
        /// enumeration. tryParents is false, so no fallback culture is searched.
        /// </summary>
        private byte[][] GetData()
        {
            var resMan = new ResourceManager("Ranorex.Core.Controls.AboutBox.Resources", GetType().Assembly);
            var resourceSet = resMan.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, false);
            var list = new List<byte[]>();
            foreach (System.Collections.DictionaryEntry itm in resourceSet)
            {
                if (itm.Value is byte[] data)
                {
                    list.Add(data);
                }
            }
            return list.ToArray();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container; base.Dispose releases the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout: ComponentResourceManager applies text, sizes and positions
        /// from the form's resources, and the handlers are attached here. The constructor reads the
        /// list's height and location only after this method has run.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(AboutBox));
            buttonClose = new Button();
            labelRanorexVersionLeft = new Label();
            labelRanorexVersion = new Label();
            labelCopyright = new Label();
            listViewPlugins = new ListView();
            columnHeaderPluginName = new ColumnHeader();
            columnHeaderPluginDescription = new ColumnHeader();
            contextMenuStripPlugins = new ContextMenuStrip(components);
            toolStripMenuItemPluginEnabled = new ToolStripMenuItem();
            labelRuntimeVersionLeft = new Label();
            labelRuntimeVersion = new Label();
            pictureBox = new PictureBox();
            sharpdeveloplogo = new PictureBox();
            showLicenseInfo = new Button();
            labelMachineNameRight = new Label();
            labelMachineNameLeft = new Label();
            labelServerBranch = new Label();
            contextMenuStripPlugins.SuspendLayout();
            ((ISupportInitialize)pictureBox).BeginInit();
            ((ISupportInitialize)sharpdeveloplogo).BeginInit();
            SuspendLayout();
            // buttonClose
            resources.ApplyResources(buttonClose, "buttonClose");
            buttonClose.BackColor = SystemColors.Control;
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Name = "buttonClose";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += buttonClose_Click;
            // labelRanorexVersionLeft
            resources.ApplyResources(labelRanorexVersionLeft, "labelRanorexVersionLeft");
            labelRanorexVersionLeft.BackColor = Color.Transparent;
            labelRanorexVersionLeft.Name = "labelRanorexVersionLeft";
            // labelRanorexVersion
            resources.ApplyResources(labelRanorexVersion, "labelRanorexVersion");
            labelRanorexVersion.BackColor = Color.Transparent;
            labelRanorexVersion.Name = "labelRanorexVersion";
            // labelCopyright
            resources.ApplyResources(labelCopyright, "labelCopyright");
            labelCopyright.Name = "labelCopyright";
            // listViewPlugins
            resources.ApplyResources(listViewPlugins, "listViewPlugins");
            listViewPlugins.Columns.AddRange(new[] { columnHeaderPluginName, columnHeaderPluginDescription });
            listViewPlugins.ContextMenuStrip = contextMenuStripPlugins;
            listViewPlugins.FullRowSelect = true;
            listViewPlugins.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewPlugins.MultiSelect = false;
            listViewPlugins.Name = "listViewPlugins";
            listViewPlugins.UseCompatibleStateImageBehavior = false;
            listViewPlugins.View = View.Details;
            listViewPlugins.KeyDown += listViewPlugins_KeyDown;
            // columnHeaderPluginName
            resources.ApplyResources(columnHeaderPluginName, "columnHeaderPluginName");
            // columnHeaderPluginDescription
            resources.ApplyResources(columnHeaderPluginDescription, "columnHeaderPluginDescription");
            // contextMenuStripPlugins
            contextMenuStripPlugins.Items.AddRange(new ToolStripItem[] { toolStripMenuItemPluginEnabled });
            contextMenuStripPlugins.Name = "contextMenuStripPlugins";
            resources.ApplyResources(contextMenuStripPlugins, "contextMenuStripPlugins");
            contextMenuStripPlugins.Opening += contextMenuStripPlugins_Opening;
            // toolStripMenuItemPluginEnabled
            toolStripMenuItemPluginEnabled.Name = "toolStripMenuItemPluginEnabled";
            resources.ApplyResources(toolStripMenuItemPluginEnabled, "toolStripMenuItemPluginEnabled");
            toolStripMenuItemPluginEnabled.Click += toolStripMenuItemPluginEnabled_Click;
            // labelRuntimeVersionLeft
            resources.ApplyResources(labelRuntimeVersionLeft, "labelRuntimeVersionLeft");
            labelRuntimeVersionLeft.BackColor = Color.Transparent;
            labelRuntimeVersionLeft.Name = "labelRuntimeVersionLeft";
            // labelRuntimeVersion
            resources.ApplyResources(labelRuntimeVersion, "labelRuntimeVersion");
            labelRuntimeVersion.BackColor = Color.Transparent;
            labelRuntimeVersion.Name = "labelRuntimeVersion";
            // pictureBox
            resources.ApplyResources(pictureBox, "pictureBox");
            pictureBox.BackColor = Color.Transparent;
            pictureBox.Name = "pictureBox";
            pictureBox.TabStop = false;
            pictureBox.DoubleClick += pictureBox_Click;
            // sharpdeveloplogo
            sharpdeveloplogo.Image = CoreResources.csharplogo4;
            resources.ApplyResources(sharpdeveloplogo, "sharpdeveloplogo");
            sharpdeveloplogo.Name = "sharpdeveloplogo";
            sharpdeveloplogo.TabStop = false;
            // showLicenseInfo
            resources.ApplyResources(showLicenseInfo, "showLicenseInfo");
            showLicenseInfo.Name = "showLicenseInfo";
            showLicenseInfo.UseVisualStyleBackColor = true;
            showLicenseInfo.Click += showLicenseInfo_Click;
            // labelMachineNameRight
            resources.ApplyResources(labelMachineNameRight, "labelMachineNameRight");
            labelMachineNameRight.BackColor = Color.Transparent;
            labelMachineNameRight.Name = "labelMachineNameRight";
            // labelMachineNameLeft
            resources.ApplyResources(labelMachineNameLeft, "labelMachineNameLeft");
            labelMachineNameLeft.BackColor = Color.Transparent;
            labelMachineNameLeft.Name = "labelMachineNameLeft";
            // labelServerBranch
            resources.ApplyResources(labelServerBranch, "labelServerBranch");
            labelServerBranch.ForeColor = Color.OrangeRed;
            labelServerBranch.Name = "labelServerBranch";
            // AboutBox
            AcceptButton = buttonClose;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            CancelButton = buttonClose;
            Controls.Add(labelServerBranch);
            Controls.Add(labelMachineNameRight);
            Controls.Add(labelMachineNameLeft);
            Controls.Add(showLicenseInfo);
            Controls.Add(sharpdeveloplogo);
            Controls.Add(pictureBox);
            Controls.Add(listViewPlugins);
            Controls.Add(labelCopyright);
            Controls.Add(labelRuntimeVersion);
            Controls.Add(labelRuntimeVersionLeft);
            Controls.Add(labelRanorexVersion);
            Controls.Add(labelRanorexVersionLeft);
            Controls.Add(buttonClose);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutBox";
            ShowInTaskbar = false;
            Load += AboutBox_Load;
            contextMenuStripPlugins.ResumeLayout(false);
            ((ISupportInitialize)pictureBox).EndInit();
            ((ISupportInitialize)sharpdeveloplogo).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
