using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NLog;
using Ranorex.Core;
using ShockwaveFlashObjects;

namespace Ranorex.Plugin
{
	public class FlexWinFormsObjectRule : LineageGlueRule
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public FlexWinFormsObjectRule()
			: base("flex_winforms_object", "Creates the default top level flex object.", WinFormsConstants.FlavorName, "flex", Action.Replace)
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			var winFormsFlavorElement = state.SourceFlavorElement as WinFormsFlavorElement;
			if (winFormsFlavorElement != null)
			{
				if (winFormsFlavorElement.ClassName == "MacromediaFlashPlayerActiveX")
				{
					//get the flash com object proxy from the winforms flavor element
					//need winform invoker because state.SourceFlavorElement object lifetime is too short
					var result = winFormsFlavorElement.InvokeRemotely(
						(ctrl, inputData) =>
						{
							var axHost = ctrl as AxHost;
							if (axHost != null)
							{
								var flash = axHost.GetOcx() as IShockwaveFlash;
								if (flash != null)
								{
									return RefCache.GetReference(flash);
								}
							}
							return null;
						}, null);

					if (result != null)
					{
						try
						{
							var rootDoc = FlexFlavorElement.InvokeGetRoot(new WinFormsFlashInvoker(winFormsFlavorElement, (RemoteRef)result));
							state.AddElement(new FlexObjectFlavorElement(rootDoc.Child("item"), winFormsFlavorElement, new WinFormsFlashInvoker(winFormsFlavorElement, (RemoteRef)result)));
						}
						catch (COMException e)
						{
							logger.Warn("FlexPlugin: Failed to get object root (from Winforms): " + e);
							state.SourceElement.Limitations.Add(FlexLimitations.Create(state.SourceElement));
						}
					}
				}
			}
		}
	}
}
