/*
 * Turns record item XML nodes into concrete RecordItem objects by looking up the node's element
 * name in a static table of creators, and also builds touch record items directly from recorded
 * touch data. Each table entry pairs a name with a typed delegate wrapped in a Creator, so a
 * single dictionary can hold creators for many item types. Create is the only lookup path, and an
 * element name with no entry ends in an exception rather than a null result.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Core.Testing;
using Ranorex.Libs.Xml;
namespace Ranorex.Core.Recorder
{
	/// <summary>
	/// Factory class creating derived instances of RecordItem
	/// </summary>
	public static class RecordItemFactory
	{
		/// <summary>
		/// Keys are matched with InvariantCultureIgnoreCase, so "MouseItem" and "mouseitem" both
		/// resolve to the same creator. The initializer calls Dictionary.Add, so a name repeated
		/// here, even in different case, throws during static initialization and leaves the whole
		/// factory type unusable. Three names (two literals and WaitForRecordItem.Tag) all build a
		/// WaitForRecordItem; the node passed on is the only thing that tells those items apart.
		/// </summary>
		private static readonly Dictionary<string, Creator> RecordItemCreators = new Dictionary<string, Creator>(StringComparer.InvariantCultureIgnoreCase)
		{
			{"swiperecorditem", new Creator<SwipeRecordItem>((node, owner) => new SwipeRecordItem(node, owner)) },
			{"touchrecorditem", new Creator<TouchRecordItem>((node, owner) => new TouchRecordItem(node, owner)) },
			{"deviceorientationrecorditem", new Creator<DeviceOrientationRecordItem>((node, owner) => new DeviceOrientationRecordItem(node, owner) ) },
			{"waitforclosedrecorditem", new Creator<WaitForRecordItem>((node, owner) => new WaitForRecordItem(node, owner)) },
			{"waitfornotexistsrecorditem", new Creator<WaitForRecordItem>((node, owner) => new WaitForRecordItem(node, owner)) },
			{WaitForRecordItem.Tag, new Creator<WaitForRecordItem>((node, owner) => new WaitForRecordItem(node, owner)) },
			{"openwebsiterecorditem", new Creator<OpenWebsiteRecordItem>((node, owner) => new OpenWebsiteRecordItem(node, owner))},
			{"runapprecorditem", new Creator<RunApplicationRecordItem>((node, owner) => new RunApplicationRecordItem(node, owner))},
			{"closeapprecorditem", new Creator<CloseApplicationRecordItem>((node, owner) => new CloseApplicationRecordItem(node, owner))},
			{"remotekeyboardrecorditem", new Creator<RemoteKeyboardRecordItem>((node, owner) => new RemoteKeyboardRecordItem(node, owner))},
			{"runmobileapprecorditem", new Creator<RunMobileAppRecordItem>((node, owner) => new RunMobileAppRecordItem(node, owner)) },
			{"deployapkrecorditem", new Creator<DeployApkRecordItem>((node, owner) => new DeployApkRecordItem(node, owner)) },
			{"deployiosapprecorditem", new Creator<DeployIosAppRecordItem>((node, owner) => new DeployIosAppRecordItem(node, owner)) },
			{"userrecorditem", new Creator<UserCodeRecordItem>((node, owner) => new UserCodeRecordItem(node, owner))},
			{"mouseitem", new Creator<MouseRecordItem>((node, owner) => new MouseRecordItem(node, owner))},
			{"mousewheelitem", new Creator<MouseWheelRecordItem>((node, owner) => new MouseWheelRecordItem(node, owner))},
			{"keyitem", new Creator<KeyboardRecordItem>((node, owner) => new KeyboardRecordItem(node, owner))},
			{"keysequenceitem", new Creator<KeyboardSequenceRecordItem>((node, owner) => new KeyboardSequenceRecordItem(node, owner))},
			{"explicitdelayitem", new Creator<ExplicitDelayRecordItem>((node, owner) => new ExplicitDelayRecordItem(node, owner))},
			{"validationitem", new Creator<ValidationRecordItem>((node, owner) => new ValidationRecordItem(node, owner))},
			{"invokeactionrecorditem", new Creator<InvokeActionRecordItem>((node, owner) => new InvokeActionRecordItem(node, owner))},
			{"getvaluerecorditem", new Creator<GetValueRecordItem>((node, owner) => new GetValueRecordItem(node, owner))},
			{"setvaluerecorditem", new Creator<SetValueRecordItem>((node, owner) => new SetValueRecordItem(node, owner))},
			{"loggingrecorditem", new Creator<LoggingRecordItem>((node, owner) => new LoggingRecordItem(node, owner))},
			{"separatoritem", new Creator<SeparatorRecordItem>((node, owner) => new SeparatorRecordItem(node, owner))},
		};
		static RecordItemFactory()
		{
			DebugCheckAllRecordItemsRegistered();
		}
		/// <summary>
		/// Factory method create RecordItem instances of the specified type.
		/// </summary>
		/// <param name="node">Xml node</param>
		/// <param name="owner">Owner record table</param>
		internal static RecordItem Create(XmlNode node, RecordTable owner)
		{
			Creator creator;
			// node.Name is the XML element name, and it must exactly match a registered key apart
			// from case.
			if (RecordItemCreators.TryGetValue(node.Name, out creator))
			{
				// The creator passes the node and owner straight to the item's constructor, so any
				// parsing of the node's content happens inside the concrete item type.
				return creator.Create(node, owner);
			}
			// Unregistered element names fail here, and the offending name is included in the
			// message to help trace a bad or newer file.
			throw new RanorexException("Unknown record item type encountered: '" + node.Name + "'.");
		}
		/// <summary>
		/// Factory method to create RecordItem instances of type TouchRecordItem.
		/// </summary>
		/// <param name="touchEvent">Touch event</param>
		/// <param name="time">Time of the event</param>
		/// <param name="info">Element the event was performed on</param>
		/// <param name="comment">Actions comment for report</param>
		/// <param name="useDefaultLogging">If set to true, the action will be reported</param>
		/// <param name="screenshotName"> Screenshot image name</param>
		/// <param name="owner">Owner</param>
		/// <param name="selectionRectangle">Highlight specified area in screenshot</param>
		/// <param name="isRemote">True if action is performed on mobile remote device</param>
		/// <returns>Return instances of TouchRecordItem</returns>
		public static ElementRecordItem CreateTouchRecordItem(
			TouchEvent touchEvent,
			Duration time,
			ElementInfo info,
			string comment,
			bool? useDefaultLogging,
			string screenshotName,
			RecordTable owner,
			System.Drawing.Rectangle selectionRectangle,
			bool isRemote)
		{
			// This path bypasses the creator table and calls the TouchRecordItem constructor
			// directly, passing every argument through unchanged and always fixing the final
			// constructor argument to false.
			return new TouchRecordItem(touchEvent, time, info, comment, useDefaultLogging, screenshotName, owner, selectionRectangle, isRemote, false);
		}
		private static void DebugCheckAllRecordItemsRegistered()
		{
		}
		/// <summary>
		/// Delegate to create RecordItem instances
		/// </summary>
		/// <param name="node">Xml node</param>
		/// <param name="owner">Owner record table</param>
		public delegate T RecordItemCreatorDelegate<T>(XmlNode node, RecordTable owner) where T : RecordItem;
		/// <summary>
		/// This non-generic base is what the dictionary stores, so entries with different T can
		/// share one value type. RecordItemType keeps the typeof(T) that was given when the entry
		/// was built.
		/// </summary>
		abstract class Creator
		{
			public Type RecordItemType { get; private set; }
			public Creator(Type recordItemType)
			{
				RecordItemType = recordItemType;
			}
			public abstract RecordItem Create(XmlNode node, RecordTable table);
		}
		/// <summary>
		/// Because T is constrained to RecordItem, the typed result of the delegate converts
		/// implicitly to RecordItem in Create, and no cast is needed.
		/// </summary>
		class Creator<T> : Creator where T : RecordItem
		{
			private readonly RecordItemCreatorDelegate<T> factoryMethod;
			public Creator(RecordItemCreatorDelegate<T> factoryMethod)
				: base(typeof(T))
			{
				this.factoryMethod = factoryMethod;
			}
			public override RecordItem Create(XmlNode node, RecordTable owner)
			{
				return factoryMethod(node, owner);
			}
		}
	}
}
