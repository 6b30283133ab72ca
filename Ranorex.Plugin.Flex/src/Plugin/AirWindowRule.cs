/*
 * Glue rule for Win32 source elements whose class name is ApolloRuntimeContentWindow. It opens a
 * network stream to that process through AirInvoker, reads the root Flex UI tree and adds an
 * AirWindowFlavorElement built over the native window. When no stream comes back, it records a
 * technology limitation on the source element instead, with a help keyword and the process info.
 * Any other source element is left untouched.
 */
using System;
using System.IO;
using System.Drawing;
using System.Net.Sockets;
using Ranorex.Core;
using Ranorex.Libs.Xml;
namespace Ranorex.Plugin
{
	/// <summary>
	/// Description of AirWindowRule.
	/// </summary>
	public class AirWindowRule : LineageGlueRule
	{
		internal static readonly string LIMITATION_NAME = "AirInstrument";
		internal static readonly string LIMITATION_TECHNOLOGY = "Adobe Air";
		internal static readonly string LIMITATION_MESSAGE = string.Format(CoreResourcesLimitationWarnings.FlashFlexLimitation, LIMITATION_TECHNOLOGY);
		
		public AirWindowRule() : base("air_window", "Creates the default top level air (flex/flash) object.", "win32", "flex", Action.Replace, null, new[] { "msaa_window" }) {}
		
		public override void Execute(GlueRuleExecutionState state)
		{
			var elem = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
			if (elem != null && elem.ClassName == "ApolloRuntimeContentWindow")
			{
				NetworkStream ns = AirInvoker.CreateStream(elem.ProcessId);
				if(ns != null)
				{
					IFlashInvoker swf = new AirInvoker(ns);
					Rectangle rect = elem.ElementRectangle;
					string appId = elem.Text;
					// The query point comes from the window rectangle. For example, X=10 and
					// Width=100 give 30+700=730, and Y=20 and Height=50 give 60+350=410.
					XmlDoc uiDoc = FlexFlavorElement.InvokeGetRootAir(swf, appId, rect.X * 3 + rect.Width * 7, rect.Y * 3 + rect.Height * 7);//3 and 7 are prime numbers for more determinism
					// The "item" child of the returned document becomes the window's UI node.
					XmlNode uiNode = uiDoc.Child("item");
					state.AddElement(new AirWindowFlavorElement(elem, uiNode, swf));
				}else
				{
					state.SourceElement.Limitations.Add(TechnologyLimitation.Build(LIMITATION_NAME, LIMITATION_TECHNOLOGY, LIMITATION_MESSAGE)
					                                    .Help(Ranorex.Core.Utils.Help.HelpKeywords.LimitationFlashFlexTesting)
					                                    .ProcessInfo(elem.ProcessName, elem.ProcessId).Create());
				}
			}
		}
	}
}
