/*
 * Builds a table of sizes, fonts, colors, images, texts and layout values, each stored under a
 * distinct string key by Register calls in the constructor. Keys prefixed with "ChooseMobile."
 * hold different button values from the plain "btnRec" keys: the Prepare text instead of the
 * Record text, and no image.
 */
using System.Drawing;
using System.Windows.Forms;

using Ranorex.Controls.Components;
using Ranorex.Controls.Properties;
using Ranorex.Core.ProcessHandling.DataTransferObjects;

namespace Ranorex.Controls.Views.NewRecording
{
	/// <summary>
	/// Every value is fixed when the constructor runs; nothing is registered later.
	/// </summary>
	internal sealed class NewRecordingDialogStyle : Style
	{
		/// <summary>
		/// New Font and bitmap objects are created for each instance of this style.
		/// </summary>
		public NewRecordingDialogStyle()
		{
			// HostSize is registered on its own statement, apart from the chain that follows.
			Register("HostSize", new Size(666, 362));

			// The chain only works because Register returns something that accepts another
			// Register call; the lone semicolon at the end closes it. The three fonts are 9-point
			// Segoe UI with character set 0, and the SystemColors entries follow the current
			// Windows theme.
			Register("BackgroundColor", SystemColors.Window)
			.Register("TextFont", new Font("Segoe UI", 9.0f, FontStyle.Regular, GraphicsUnit.Point, 0))
			.Register("HeaderTextFont", new Font("Segoe UI", 9.0f, FontStyle.Regular, GraphicsUnit.Point, 0))

			.Register("AppDefaultIcon", SystemIcons.Application.ToBitmap())
			.Register("RanorexRed", Color.FromArgb(225, 0, 0))


			.Register("btnRec.Text", Resources.NewRecordingRecordButtonRecord)
			.Register("btnRec.HasImage", true)
			.Register("btnRec.Image", Images.Record16)


			.Register("ChooseTechnology", new Size(691, 405))
			.Register("Mobile", Images.MobileRecording_ChooseMobile200x82)


			.Register("BrowserItemHeight", 65)


			.Register("ChooseMobile", new Size(631, 481))
			.Register("Device", Images.Device48)
			.Register("AndroidDevice", Images.MobileDeviceAndroid48)
			.Register("IosDevice", Images.MobileDeviceiOS48)

			.Register("AppIcon", Images.Recording_Folder100x60)
			.Register("RxBrowserIcon", Images.Recording_TechnologyRxBrowser)


			.Register("ChooseMobile.btnRec.Text", Resources.NewRecordingRecordButtonPrepare)
			.Register("ChooseMobile.btnRec.HasImage", false)


			.Register("Add", Images.Add16)
			.Register("View", View.Tile)
			
			
			.Register("HintTextColor", SystemColors.ControlDark)
			.Register("HintTextFont", new Font("Segoe UI", 9.0f, FontStyle.Regular, GraphicsUnit.Point, 0))
			.Register("HoverBackgroundColor", Color.FromArgb(248, 248, 248))
			.Register("HoverBorderColor", SystemColors.ActiveBorder)
			.Register("ItemPadding", 3)
			.Register("SelectionBackgroundColor", SystemColors.ControlLight)
			.Register("SelectionBorderColor", SystemColors.ControlDark)
			.Register("TextColor", SystemColors.ControlText)
			;
		}
	}
}
