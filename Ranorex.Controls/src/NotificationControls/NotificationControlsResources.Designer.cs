using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Resources;

namespace Ranorex.Controls.NotificationControls
{
	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[DebuggerNonUserCode]
	public class NotificationControlsResources
	{
		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal NotificationControlsResources()
		{
		}

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		public static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Ranorex.Controls.NotificationControls.NotificationControlsResources", typeof(NotificationControlsResources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		public static System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Disable.
		/// </summary>
		public static string DisableButton
		{
			get
			{
				return ResourceManager.GetString("DisableButton", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Dismiss all.
		/// </summary>
		public static string DismissAll
		{
			get
			{
				return ResourceManager.GetString("DismissAll", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Dismiss.
		/// </summary>
		public static string DismissButton
		{
			get
			{
				return ResourceManager.GetString("DismissButton", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Ignore pop-up.
		/// </summary>
		public static string IgnorePopUpButton
		{
			get
			{
				return ResourceManager.GetString("IgnorePopUpButton", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Notifications.
		/// </summary>
		public static string NotificationsText
		{
			get
			{
				return ResourceManager.GetString("NotificationsText", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Now.
		/// </summary>
		public static string Now
		{
			get
			{
				return ResourceManager.GetString("Now", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to User action.
		/// </summary>
		public static string UserActionButton
		{
			get
			{
				return ResourceManager.GetString("UserActionButton", resourceCulture);
			}
		}
	}
}
