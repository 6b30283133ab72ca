using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Ranorex.Controls.Dialogs
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	public class AddRxHelpersDialog_Resource
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal AddRxHelpersDialog_Resource()
		{
		}

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new("Ranorex.Controls.Dialogs.Views.AddRxHelpersDialog.Resource",
						typeof(AddRxHelpersDialog_Resource).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Globalization.CultureInfo Culture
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

		public static string ButtonText
		{
			get
			{
				return ResourceManager.GetString("ButtonText", resourceCulture);
			}
		}

		public static string CancelText
		{
			get
			{
				return ResourceManager.GetString("CancelText", resourceCulture);
			}
		}

		public static string CloseText
		{
			get
			{
				return ResourceManager.GetString("CloseText", resourceCulture);
			}
		}

		public static string Header
		{
			get
			{
				return ResourceManager.GetString("Header", resourceCulture);
			}
		}

		public static string HintMessage
		{
			get
			{
				return ResourceManager.GetString("HintMessage", resourceCulture);
			}
		}

		public static string MainMessage
		{
			get
			{
				return ResourceManager.GetString("MainMessage", resourceCulture);
			}
		}

		public static string ProgressDialogTitle
		{
			get
			{
				return ResourceManager.GetString("ProgressDialogTitle", resourceCulture);
			}
		}

		public static string ProgressText
		{
			get
			{
				return ResourceManager.GetString("ProgressText", resourceCulture);
			}
		}

		public static string SubMessage
		{
			get
			{
				return ResourceManager.GetString("SubMessage", resourceCulture);
			}
		}

		public static string SuccessText
		{
			get
			{
				return ResourceManager.GetString("SuccessText", resourceCulture);
			}
		}

		public static string Title
		{
			get
			{
				return ResourceManager.GetString("Title", resourceCulture);
			}
		}
	}

	internal partial class AddRxHelpersDialog : Window
	{
		internal AddRxHelpersDialog(IAddDialogViewModel vm)
		{
			InitializeComponent();
			this.DataContext = vm;
		}
	}
}
