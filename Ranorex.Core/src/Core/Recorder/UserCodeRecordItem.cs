using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Ranorex.Core.Controls;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using System.Windows.Forms;
using Ranorex.Core.Validation;
using System.Linq;
using NLog;
#region UserCodeRecordItem
namespace Ranorex.Core.Recorder
{
	/// <summary>
	/// A record item implementation that is used to record user actions that should call user code.
	/// </summary>
	public class UserCodeRecordItem : DelayRecordItem, IArguments, IReturnVariable, IRecordItem, IValidationResultProvider
	{
		internal const string ArgumentsTarget = "Arguments";
		internal const string Tag = "userrecorditem";

		const string MethodnameField = "methodname";
		const string ReturnTypeField = "returnType";
		const string returnValueTarget = "ReturnVariable";

		static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// EventArgs for renaming of a user code method
		/// </summary>
		/// <seealso cref="UserCodeRecordItem.MethodRenaming"/>
		/// <seealso cref="UserCodeRecordItem.MethodRenamed"/>
		public class MethodRenamedEventArgs : EventArgs
		{
			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="oldName">the old name of the method</param>
			/// <param name="newName">the new name for the method</param>
			/// <param name="ucri">the record item that was changed</param>
			public MethodRenamedEventArgs(string oldName, string newName, UserCodeRecordItem ucri)
			{
				OldName = oldName;
				NewName = newName;
				UserCodeRecordItem = ucri;
			}

			/// <summary>
			/// The affected record item
			/// </summary>
			public UserCodeRecordItem UserCodeRecordItem { get; private set; }

			/// <summary>
			/// The old/existing name of the method
			/// </summary>
			public string OldName { get; private set;}

			/// <summary>
			/// The new name of the method
			/// </summary>
			public string NewName { get; private set;}
		}

		/// <summary>
		/// EventArgs for a changed user code method
		/// </summary>
		/// <seealso cref="UserCodeRecordItem.MethodChanged"/>
		public class MethodChangedArgs : EventArgs
		{
			internal MethodChangedArgs(UserCodeMethodInfo newMethod, UserCodeMethodInfo oldMethod)
			{
				NewMethod = newMethod;
				OldMethod = oldMethod;
			}

			/// <summary>
			/// The new method
			/// </summary>
			public UserCodeMethodInfo NewMethod { get; private set; }
			/// <summary>
			/// The old method
			/// </summary>
			public UserCodeMethodInfo OldMethod { get; }
		}

		/// <summary>
		/// Fires when the record item method is changed
		/// </summary>
		public static event EventHandler<MethodChangedArgs> MethodChanged;
		/// <summary>
		/// Args for MethodSelected event.
		/// </summary>
		internal class MethodSelectedArgs : EventArgs
		{
			/// <summary>
			/// MethodSelectedArgs ctor
			/// </summary>
			/// <param name="selection"></param>
			public MethodSelectedArgs(UserCodeRecordItem selection)
			{
				UserCodeRecordItem = selection;
			}

			public UserCodeRecordItem UserCodeRecordItem { get; }
		}

		/// <summary>
		/// This event is fired once a method has been renamed.
		/// </summary>
		public static event EventHandler<MethodRenamedEventArgs> MethodRenamed;
		/// <summary>
		/// This event is fired when a method is about to get renamed.
		/// </summary>
		public static event EventHandler<MethodRenamedEventArgs> MethodRenaming;

		/// <summary>
		/// This event is fired when a method got selected as a different one.
		/// </summary>
		internal static event EventHandler<MethodSelectedArgs> MethodSelected;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="duration">SystemUnder Test recorditem timestamp</param>
		/// <param name="methodName">User defined method name</param>
		/// <param name="comment">Comment of the record item</param>
		/// <param name="owner">The containing record table owner</param>
		public UserCodeRecordItem(Duration duration, string methodName, string comment, RecordTable owner) :
			this(duration, methodName, comment, false, owner)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="duration">SystemUnder Test recorditem timestamp</param>
		/// <param name="methodName">User defined method name</param>
		/// <param name="comment">Comment of the record item</param>
		/// <param name="withReturnVal">Return a value from the call</param>
		/// <param name="owner">The containing record table owner</param>
		public UserCodeRecordItem(Duration duration, string methodName, string comment,
			bool withReturnVal, RecordTable owner) : base(duration, comment, owner)
		{
			arguments = new Arguments(this);
			this.methodName = methodName;
			AutoGenMethod = true;
			returnType = withReturnVal ? typeof(string) : typeof(void);
		}

		#region internal fields

		readonly List<ImageBasedLocation> imageBasedLocations = new List<ImageBasedLocation>();
		readonly List<RecordItem> internalRecordItems = new List<RecordItem>();

		internal UserCodeRecordItem(XmlNode node, RecordTable owner) :
			base(node, owner)
		{
			methodName = node[MethodnameField];
			@namespace = node.Get<string>("namespace", "");
			className = node.Get<string>("classname", "");

			isExternalTestMethod = node.Get<bool>("isexternaltestmethod", false);

			XmlNode irs = null;
			XmlNode ibls = null;
			if (node.HasChild("internalrecorditem"))
			{
				irs = node.Child("internalrecorditem");
			}
			else if (node.HasChild("internalrecorditems"))
			{
				irs = node.Child("internalrecorditems");
			}
			if (node.HasChild("imagebasedlocations"))
			{
				ibls = node.Child("imagebasedlocations");
			}
			arguments = new Arguments(this, node);

			if (irs != null)
			{
				foreach (XmlNode child in irs.Children)
				{
					AddInternalRecordItem(Owner.GetRecordItemFromXmlNode(child));
				}
			}

			if (ibls != null && ibls.Children != null)
			{
				foreach (XmlNode child in ibls.Children)
				{
					imageBasedLocations.Add(new ImageBasedLocation(child, this));
				}
			}

			if (node.HasChild("cachedcode"))
			{
				CachedCode = node.Child("cachedcode").InnerText;
			}

			if (node.HasAttribute("varname"))
			{
				var varName = node.Get("varname", (CaseInsensitiveString)string.Empty);
				Bind(returnValueTarget, varName);
			}

			AutoGenMethod = node.Get<bool>("autogenmethod", false);
			returnType = node.Get<Type>(ReturnTypeField, null);
		}

		UserCodeRecordItem(UserCodeRecordItem userCodeRecordItem)
			: base(userCodeRecordItem)
		{
			arguments = new Arguments(this, userCodeRecordItem.arguments);
			foreach (RecordItem child in userCodeRecordItem.InternalRecordItems)
			{
				AddInternalRecordItem(child.CloneWithBlobs());
			}
			foreach (ImageBasedLocation location in userCodeRecordItem.imageBasedLocations)
			{
				AddImageBasedLocation(location);
			}
			methodName = userCodeRecordItem.methodName;
			@namespace = userCodeRecordItem.@namespace;
			className = userCodeRecordItem.className;

			isExternalTestMethod = userCodeRecordItem.isExternalTestMethod;

			returnType = userCodeRecordItem.returnType;
			AutoGenMethod = userCodeRecordItem.AutoGenMethod;
		}

		internal bool HasReturnValue
		{
			get
			{
				var method = MethodInfo;
				return (method != null && method.ReturnType != null && method.ReturnType != typeof(void))
					|| (returnType != null && returnType != typeof(void));
			}
		}

		#endregion

		#region public properties
		
		/// <summary>
		/// The image based locations of this <see cref="UserCodeRecordItem">UserCodeRecordItem</see>.
		/// </summary>
		[Browsable(false)]
		[DisplayName("Image based locations")]
		public ReadOnlyCollection<ImageBasedLocation> ImageBasedLocations
		{
			get { return imageBasedLocations.AsReadOnly(); }
		}

		/// <summary>
		/// All internal record item children
		/// </summary>
		[Browsable(false)]
		public IList<RecordItem> InternalRecordItems
		{
			get { return internalRecordItems.AsReadOnly(); }
		}

		public static QueryMethodInfoHandler QueryMethodInfo { get; set; }

		/// <summary>
		/// Gets or sets the name of the method
		/// </summary>
		public string Method
		{
			get { return methodName; }
			set
			{
				if (methodName != value)
				{
					var rt = Owner;

					// To lookup standard values, but without sorting them. Adding a new item if not existing by
					// using the dropdown list would then mess up the order of the items.
					var standardValues = GetMethodStandardValues(rt, false, false);

					var existingValue = (from item in standardValues where item.ToString() == value select item)
											.FirstOrDefault();

					if (existingValue != null)
					{
						MethodInfo = existingValue.WrappedInfo;
						return;
					}
					else
					{
						if (!IsMethodNameValid(value, Owner)) { throw new RanorexException("The method name is not valid."); }

						string oldName = methodName;
						string newName = value;
						UserCodeMethodInfo oldMethodInfo = MethodInfo;

						OnMethodRenaming(oldName, newName, this);
						methodName = value;

						if (!string.IsNullOrEmpty(oldName))
						{
							foreach (var item in Owner.RecordedItems)
							{
								UserCodeRecordItem ucri = item as UserCodeRecordItem;
								if (ucri != null && ucri != this && ucri.methodName == oldName &&
									ucri.MethodInfo == oldMethodInfo)
								{
									ucri.methodName = newName;
									ucri.existingMethodInfo = null;
								}
							}
						}
						OnMethodRenamed(oldName, newName, this);
						existingMethodInfo = null;
					}
				}
				if (GetExistingMethodInfo() == null)
					AutoGenMethod = true;
				MethodSelected?.Invoke(null, new MethodSelectedArgs(this));
			}
		}

		/// <summary>
		/// Use default logging settings for this record item
		/// </summary>
		[Browsable(false)]
		public bool? UseDefaultLogging
		{
			get { return false; }
			set {  /* no-op */ }
		}

		/// <summary>
		/// The cached source code calling the user code
		/// </summary>
		[Browsable(false)]
		public string CachedCode { get; set; }

		/// <summary>
		/// Getter for display name of the recorditem
		/// </summary>
		[Browsable(false)]
		public override string DisplayName
		{
			get
			{
				return "User code";
			}
		}

		/// <summary>
		/// User code record items are not convertable
		/// </summary>
		[Browsable(false)]
		public override bool IsUserCodeConvertable
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// True if the user code can be merged with other user code record items.
		/// </summary>
		[Browsable(false)]
		public override bool IsUserCodeMergeable
		{
			get
			{
				var ucMI = MethodInfo;

				return ucMI != null && ucMI.Arguments.Count == 0 && !((IArguments)this).IsReadOnly;
			}
		}

		/// <summary>
		/// Gets the MethodInfo instance for this record item.
		/// </summary>
		[Browsable(false)]
		public UserCodeMethodInfo MethodInfo
		{
			get
			{
				if (!string.IsNullOrEmpty(Method))
				{
					UserCodeMethodInfo info = GetExistingMethodInfo();
					if (info != null) { return info; }

					return new UserCodeMethodInfo(Method,
						!string.IsNullOrEmpty(@namespace) ? @namespace : Owner.GeneratedCodeNamespace,
						!string.IsNullOrEmpty(className) ? className : Owner.GeneratedCodeClassName,
						returnType, arguments);
				}
				return null;
			}
			set
			{
				if (value != MethodInfo)
				{
					Arguments newArgs = new Arguments(this);

					int count = 0;
					foreach (var arg in value.Arguments)
					{
						if (!arg.IsValid) { throw new ArgumentOutOfRangeException("MethodInfo", $"The method argument is invalid ({arg})"); }

						Argument newArg = null;

						if (arguments != null && count < arguments.Count)
						{
							Argument previousArg = arguments[count];
							newArg = new Argument(newArgs, previousArg, arg.Name, arg.Type);
						}
						else
						{
							newArg = new Argument(newArgs, arg.Name, arg.Type);
						}

						newArgs.Add(newArg);
						count++;
					}

					arguments = newArgs;

					methodName = value.Name;
					className = value.Classname;
					@namespace = value.Namespace;
					isExternalTestMethod = value.IsExternalTestMethod;

					if (value.ReturnType == null)
					{
						Bind(returnValueTarget, (CaseInsensitiveString)string.Empty);
					}
					returnType = value.ReturnType;

					((IArguments)this).Refresh();

					MethodSelected?.Invoke(null, new MethodSelectedArgs(this));
				}
			}
		}

		#endregion

		#region internal properties

		[Browsable(false)]
		internal bool AutoGenMethod { get; set; }

		#endregion

		#region methods

		#region public

		/// <summary>
		/// Gets all method signatures available in the project as standard value items for the combobox
		/// </summary>
		/// <param name="rt"></param>
		/// <param name="filterOnRepoArgs"></param>
		/// <param name="filterOnMostRecent"></param>
		public static List<UserCodeMethodInfo.StandardValueWrapper> GetMethodStandardValues(
			RecordTable rt, bool filterOnRepoArgs, bool filterOnMostRecent)
		{
			return (from m in GetMethodInfos(rt.FileName, filterOnRepoArgs, filterOnMostRecent)
					select m.ValueWrapper
					).ToList();
		}

		/// <summary>
		/// Adds an internal record item as child of this record item
		/// </summary>
		/// <param name="recordItem">The internal record item</param>
		public void AddInternalRecordItem(RecordItem recordItem)
		{
			if (recordItem != null)
			{
				ElementRecordItem eri = recordItem as ElementRecordItem;
				if (eri != null)
				{
					AddElementInfoArg(eri);
					eri.HelperScreenshot = null;
				}

				var ucri = recordItem as UserCodeRecordItem;
				if (ucri != null)
				{
					// Cache internal record item usercode
					ucri.CachedCode = RecordTable.GetExistingUserCode(ucri);
				}

				// Add child
				if (!internalRecordItems.Contains(recordItem))
				{
					internalRecordItems.Add(recordItem);
				}
			}
		}

		/// <summary>
		/// Serializes the record item to XML.
		/// </summary>
		/// <param name="parent">The parent XML node (i.e. the framework recording XmlNode)</param>
		/// <param name="withBlobs">Include image blobs in serialisation</param>
		public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
		{
			return CreateXmlNode(parent, withBlobs, false);
		}

		/// <summary>
		/// Serializes the record item to XML.
		/// </summary>
		/// <param name="parent">The parent XML node (i.e. the framework recording XmlNode)</param>
		/// <param name="withBlobs">Include image blobs in serialisation</param>
		/// <param name="includeCodeCache">Include developer code cache</param>
		/// <returns></returns>
		public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs, bool includeCodeCache)
		{
			XmlNode node = base.CreateXmlNode(parent, withBlobs);
			node.Name = Tag;
			node["namespace"] = @namespace ?? string.Empty;
			node["classname"] = className ?? string.Empty;
			node[MethodnameField] = methodName ?? String.Empty;

			node["isexternaltestmethod"] = isExternalTestMethod.ToString();

			if (internalRecordItems.Count > 0)
			{
				XmlNode irsNode = node.CreateElement("internalrecorditems");
				foreach (RecordItem record in internalRecordItems)
				{
					irsNode.AddChild(record.CreateXmlNode(irsNode, withBlobs, includeCodeCache));
				}
				node.AddChild(irsNode);
			}

			if (imageBasedLocations.Count > 0)
			{
				XmlNode iblsNode = node.CreateElement("imagebasedlocations");
				foreach (ImageBasedLocation iLoc in imageBasedLocations)
				{
					iblsNode.AddChild(iLoc.CreateXmlNode(iblsNode));
				}
				node.AddChild(iblsNode);
			}

			node.AddChild(arguments.CreateXmlNode(node));

			if (includeCodeCache && CachedCode != null)
			{
				node.AddElementChildWithCData("cachedcode", CachedCode);
			}

			if (includeCodeCache && HasReturnValue)
			{
				if (this is IReturnVariable retParams)
				{
					node.Set(ReturnTypeField, retParams.ReturnType);
				}
			}

			if (AutoGenMethod)
			{
				node["autogenmethod"] = true.ToString();
			}

			return node;
		}

		/// <summary>
		/// See <see cref="RecordItem.HasBindings"/>
		/// </summary>
		public override bool HasBindings()
		{
			return RecordItemIArgumentsBindingHelper.HasBindings(this, base.HasBindings());
		}

		/// <summary>
		/// See <see cref="RecordItem.RenameVariableInBindings"/>
		/// </summary>
		public override bool RenameVariableInBindings(CaseInsensitiveString oldName,
			CaseInsensitiveString newName)
		{
			return RecordItemIArgumentsBindingHelper.RenameVariableInBindings(this, oldName, newName, base.RenameVariableInBindings);
		}

		/// <summary>
		/// See <see cref="RecordItem.GetBoundVariableNames"/>
		/// </summary>
		public override ICollection<CaseInsensitiveString> GetBoundVariableNames()
		{
			return RecordItemIArgumentsBindingHelper.GetBoundVariableNames(this, base.GetBoundVariableNames());
		}

		/// <summary>
		/// Customized version of the ToString method
		/// </summary>
		/// <returns>Complete content of RecordItem as string</returns>
		public override string ToString()
		{
			return String.Format("(UserCode)  Dur:{0} Method:{1} Return Value Variable:{2}",
					Duration, !string.IsNullOrEmpty(Method) ? MethodInfo.ToString() : "", GetBoundVariableName(returnValueTarget));
		}

		/// <summary>
		/// See <see cref="RecordItem.Clone"/>
		/// </summary>
		public override RecordItem Clone()
		{
			return new UserCodeRecordItem(this);
		}

		#endregion

		#region protected

		/// <summary>
		/// See <see cref="RecordItem.GetDefaultMessage"/>
		/// </summary>
		/// <returns>
		/// Always returns null, we don't want to override the standard message as we
		/// are not actually reporting anything in the generated code.
		/// </returns>
		public override string GetDefaultMessage()
		{
			return null;
		}

		/// <summary>
		/// See <see cref="RecordItem.GetBindableTargetNames"/>
		/// </summary>
		public override void GetBindableTargetNames(IList<string> targets)
		{
			targets.Add(returnValueTarget);
		}

		#endregion
		#region public Validation

		/// <summary>
		/// Validates the state of the record item for the serialization
		/// </summary>
		/// <returns>a <see cref="IValidationResult">IValidationResult</see> instance that contains the results of the validation</returns>
		public override IValidationResult Validate()
		{
			var result = new CombinedValidationResult();

			((IArguments)this).Refresh();

			string errorMsg = null;
			string errorDescription = null;

			if (string.IsNullOrEmpty(Method) || string.IsNullOrEmpty(Method.Trim()))
			{
				errorMsg = "The method name must not be empty";
				errorDescription = "Select or provide a method name to call";
				AppendValidationMessage(result, MessageLevel.Error, errorMsg, errorDescription);
			}
			else if (!IsMethodNameValid(Method, Owner))
			{
				errorMsg = "The method name is not valid";
				errorDescription = "Select or provide a valid method name to call";
				AppendValidationMessage(result, MessageLevel.Error, errorMsg, errorDescription);
			}
			else if (Enabled && MethodInfo != null && GetExistingMethodInfo() == null && !AutoGenMethod)
			{
				errorMsg = "Method \" " + MethodInfo?.ToString() + " \" does not exist";
				errorDescription = "Select a different method or add it to the user code";
				AppendValidationMessage(result, MessageLevel.Error, errorMsg, errorDescription);
			}

			CaseInsensitiveString returnValueName = GetBoundVariableName(returnValueTarget);
			if (Enabled && ((IReturnVariable)this).ReturnType != typeof(void) && returnValueName != null && !Owner.VariableStore.ContainsVariable(returnValueName))
			{
				errorMsg = "The selected 'Return Value Variable' is missing";
				errorDescription = "Select a variable or (Unbound)";
				AppendValidationMessage(result, MessageLevel.Error, errorMsg, errorDescription);
			}

			if (!result.HasErrors)
			{
				result.Append(((IArguments)this).Arguments.Validate());
				if (!result.HasErrors && InternalRecordItems.Count > 0)
				{
					foreach (RecordItem child in InternalRecordItems)
					{
						if (child.Validate().HasErrors)
						{
							// Could be YAML only UserCodeRecordItem, thus no internal actions
							if (RecordTable.GetExistingUserCode(this)!=null)
								break;

							errorMsg = "The UserCode action has one or more invalid internal action items";
							errorDescription = "You must delete or replace the UserCode action";
							AppendValidationMessage(result, MessageLevel.Error, errorMsg, errorDescription);
							break;
						}
					}
				}
			}

			return result;
		}
		#endregion
		#region internal methods

		/// <summary>
		/// Method lookup QueryHandler.
		/// </summary>
		/// <param name="recordTableFileName"></param>
		/// <param name="filterOnRepoArgs"></param>
		/// <param name="filterOnMostRecent"></param>
		internal static IEnumerable<UserCodeMethodInfo> GetMethodInfos(string recordTableFileName, bool filterOnRepoArgs, bool filterOnMostRecent)
		{
			var handler = (QueryMethodNameStandardValues);
			if (string.IsNullOrEmpty(recordTableFileName) || handler == null)
				return Enumerable.Empty<UserCodeMethodInfo>();

			if (!filterOnRepoArgs)
				return handler.Invoke(recordTableFileName, filterOnMostRecent);

			return handler.Invoke(recordTableFileName, filterOnMostRecent)
						  .Where(m => m.Arguments.Any(a => a.IsValueTypeOfRepoEntry));
		}

		/// <summary>
		/// Appends info on this obj and all its children to the hash used to detect
		/// and log changestate items.
		/// </summary>
		/// <param name="hash"></param>
		/// <returns>The appended-to hash</returns>
		internal override LongHash AppendChangeStateHash(LongHash hash)
		{
			base.AppendChangeStateHash(hash).Add(@namespace).Add(className)
				.Add(methodName).Add(isExternalTestMethod);
			imageBasedLocations.ForEach(iLoc => iLoc.AppendChangeStateHash(hash));
			arguments.AppendChangeStateHash(hash);
			return hash.Add(returnType);
		}

		/// <summary>
		/// Updates the method if the object is part of a generated test and the method is not of type external.
		/// </summary>
		internal void UpdateClassName(RecordTable owner)
		{
			if (!isExternalTestMethod)
			{
				className = owner.Name;
			}
		}
		#endregion
		#region private event methods

		static void OnMethodRenaming(string oldName, string newName, UserCodeRecordItem ucri)
		{
			MethodRenaming?.Invoke(null, new MethodRenamedEventArgs(oldName, newName, ucri));
		}

		static void OnMethodRenamed(string oldName, string newName, UserCodeRecordItem ucri)
		{
			MethodRenamed?.Invoke(null, new MethodRenamedEventArgs(oldName, newName, ucri));
		}

		static bool IsMethodNameValid(string methodName, RecordTable owner)
		{
			if (string.IsNullOrEmpty(methodName)) { return false; }

			methodName = methodName.Trim();
			if (string.IsNullOrEmpty(methodName) || StringTools2.FixName(methodName, false, "") != methodName ||
				Char.IsNumber(methodName, 0)) { return false; }

			methodName = methodName.ToLowerInvariant();
			if (methodName == "init" || methodName == "run" || methodName == "start" ||
				methodName == owner.Name.ToLowerInvariant())
			{ return false; }

			return true;
		}
		#endregion
		#region private methods

		void AddElementInfoArg(ElementRecordItem elemetItem)
		{
			RepositoryEntry repoItem = elemetItem.BindToRepository();
			if (repoItem == null)
				return;

			bool repoItemArgExists = arguments.Any((arg) => { return arg.BindToRepository() == repoItem; });
			if (!repoItemArgExists)
			{
				var newArg = arguments.CreateArgument(typeof(RepoItemInfo), repoItem.CapabilityName + "Info");
				newArg.RepoItemInfo = elemetItem.RepoItemInfo;
				arguments.Add(newArg);
			}
		}

		void RemoveInternalRecordItems()
		{
			foreach (RecordItem recordItem in internalRecordItems)
			{
				AddImageBasedLocation(recordItem);
			}
			internalRecordItems.Clear();
		}

		UserCodeMethodInfo GetExistingMethodInfo()
		{
			if (existingMethodInfo == null)
			{
				// Check arguments
				var infos = from m in GetMethodInfos()
							where ((Func<bool>)(() =>
									{
										if (m.Arguments.Count == arguments.Count)
										{
											for (int i = 0; i < m.Arguments.Count; i++)
											{
												if (!m.Arguments[i].IsValid ||
													m.Arguments[i].Type != arguments[i].ValueType)
												{
													return false;
												}
											}
											return true;
										}
										return false;
									}))()
							select m;

				#region Check Method Definition / The More Matches The Higher The Confidence For A Match.

				var matchAllAttributes = (from m in infos
										  where m.IsExternalTestMethod == isExternalTestMethod &&
												(string.IsNullOrEmpty(@namespace) ||
												m.Namespace.Equals(@namespace, StringComparison.OrdinalIgnoreCase))
												&& (string.IsNullOrEmpty(className) ||
												m.Classname.Equals(className, StringComparison.OrdinalIgnoreCase))
										  select m).FirstOrDefault();

				var matchNamespaceAndClass = (from m in infos
											  where (string.IsNullOrEmpty(@namespace) ||
													m.Namespace.Equals(@namespace, StringComparison.OrdinalIgnoreCase))
													&& (string.IsNullOrEmpty(className) ||
													m.Classname.Equals(className, StringComparison.OrdinalIgnoreCase))
											  select m).FirstOrDefault();

				existingMethodInfo = matchAllAttributes ?? matchNamespaceAndClass;

				if (existingMethodInfo == null && !AutoGenMethod && infos.Count() == 1)
				{
					// After all other attempts to identify the proper method signature didn't work
					// we match on the method name only as we know there is only one method signature.
					existingMethodInfo = infos.FirstOrDefault();
				}

				#endregion
			}
			if (existingMethodInfo != null)
			{
				className = existingMethodInfo.Classname;
				@namespace = existingMethodInfo.Namespace;
				isExternalTestMethod = existingMethodInfo.IsExternalTestMethod;

				AutoGenMethod = false;
				if (internalRecordItems.Count > 0)
					RemoveInternalRecordItems();
			}
			return existingMethodInfo;
		}

		void AddImageBasedLocation(RecordItem recordItem)
		{
			ElementRecordItem eri = recordItem as ElementRecordItem;
			if (eri != null)
			{
				ImageSelectionEditorMode mode = ((recordItem as MouseRecordItem != null) || (recordItem as TouchRecordItem != null)) ?
					ImageSelectionEditorMode.ClickEditMode : ImageSelectionEditorMode.ValidationEditModeRecorder;
				AddImageBasedLocation(
					new ImageBasedLocation(this,
					                       eri.ImageBasedLocation,
					                       eri.Info,
					                       mode));
			}
			else if (recordItem is UserCodeRecordItem)
			{
				UserCodeRecordItem item = (UserCodeRecordItem)recordItem;
				if (item.InternalRecordItems.Count > 0)
				{
					foreach (RecordItem child in item.InternalRecordItems)
					{
						AddImageBasedLocation(child);
					}
				}
				else if (item.imageBasedLocations.Count > 0)
				{
					foreach(ImageBasedLocation ibl in item.imageBasedLocations)
					{
						AddImageBasedLocation(ibl);
					}
				}
			}
		}

		void AddImageBasedLocation(ImageBasedLocation imageLocation)
		{
			if (!string.IsNullOrEmpty(imageLocation.Location.ScreenshotName))
			{
				imageBasedLocations.Add(new ImageBasedLocation(
											this,
											imageLocation.Location,
											imageLocation.Info,
											imageLocation.EditMode));
			}
		}

		List<UserCodeMethodInfo> GetMethodInfos()
		{
			return !string.IsNullOrEmpty(Method) ?
				QueryMethodInfo?.Invoke(this) ?? new List<UserCodeMethodInfo>() :
				new List<UserCodeMethodInfo>();
		}

		#region private IArgument members

		int IArguments.ArgumentCount {
			get{
				return arguments.Count;
			}
		}

		Arguments IArguments.Arguments
		{
			get{
				return arguments;
			}
		}

		bool IArguments.IsBrowsable {
			get {
				return arguments.Count > 0 || !((IArguments)this).IsReadOnly;
			}
		}

		bool IArguments.IsReadOnly {
			get {
				bool readOnly = string.IsNullOrEmpty(methodName);
				if (!readOnly)
				{
					var methodInfos = GetMethodInfos();
					if (methodInfos.Count==0)
						return true;

					var method = GetExistingMethodInfo();
					readOnly = method == null || method.IsExternalTestMethod || method.IsInherited || (from mi in methodInfos where !mi.IsExternalTestMethod select mi).Count() > 1;
				}
				return readOnly; 
			}
		}

		bool IArguments.IsRenamable {
			get {
				var method = GetExistingMethodInfo();
				return method != null && !method.IsInherited && !method.IsExternalTestMethod;
			}
		}
		string IArguments.PropertyName {
			get {
				return MethodInfo != null ? MethodInfo.ToString() : "()";
			}
		}

		ICollection<Type> IArguments.SupportedTypes {
			get {
				return UserCodeMethodInfo.supportedTypes.Values;
			}
		}

		ElementRepository IArguments.Repository {
			get {
				return Owner.Repository;
			}
		}

		bool IArguments.SetArguments(Arguments newArgs)
		{
			List<CaseInsensitiveString> addedIds = new List<CaseInsensitiveString>();
			List<int> removedIndices = new List<int>();
			Dictionary<int, string> renamedIndices = new Dictionary<int, string>();
			List<CaseInsensitiveString> retypedIds = new List<CaseInsensitiveString>();

			var existingMethod = GetExistingMethodInfo();
			var newReturnType = ((IReturnVariable)this).ReturnType;

			UserCodeMethodInfo info = new UserCodeMethodInfo(methodName,
				existingMethod?.Namespace ?? Owner.GeneratedCodeNamespace,
				existingMethod?.Classname ?? Owner.GeneratedCodeClassName,
				newReturnType, newArgs);

			if (existingMethod == null)
			{
				existingMethod = new UserCodeMethodInfo(methodName,
					Owner.GeneratedCodeNamespace, Owner.GeneratedCodeClassName,
					newReturnType, arguments);

				bool hasChanges = info != existingMethod;
				if (((IArguments)this).IsReadOnly && hasChanges)
				{
					throw new RanorexException("Can not update arguments, method \" " + MethodInfo +
						" \" does not exist.");
				}
			}

			bool argsChanged = info != existingMethod;
			// check if the Arguments instance is changed
			// (can only differ if methods with parameters are merged)
			if (argsChanged && arguments != newArgs)
			{
				// first check if we need to update other record items as well
				arguments.ForEach(arg =>
				{
					// if a argument matching the name and type doesn't exist anymore, add it to the removed args
					// if name or type is different, see if type/name diff for later updates respectively
					int index = newArgs.IndexOfId(arg.Id);
					if (index < 0)
						removedIndices.Add(arguments.IndexOf(arg));
					else
					{
						if (arg.Name != newArgs[index].Name)
							renamedIndices[arguments.IndexOf(arg)] = newArgs[index].Name;
						if (arg.ValueType != newArgs[index].ValueType)
							retypedIds.Add(arg.Id);
					}
				});
				// find all new added arguments
				newArgs.ForEach(arg =>
				{
					if (arguments.IndexOfId(arg.Id) < 0)
						addedIds.Add(arg.Id);
				});

				// finally, check if there were any other record items which should be updated as well
				List<UserCodeRecordItem> recordItemsToUpdate = new List<UserCodeRecordItem>();
				foreach (var recordItem in Owner.RecordedItems)
				{
					var recordItemToUpdate = recordItem as UserCodeRecordItem;
					if (recordItemToUpdate != null && this != recordItem &&
						existingMethod == recordItemToUpdate.MethodInfo)
					{
						recordItemsToUpdate.Add(recordItemToUpdate);
					}
				}

				if (recordItemsToUpdate.Count > 0)
				{
					if (MessageBox.Show(
						"All user code record items that reference\n" +
						existingMethod + "\n" +
						"Will be updated to\n" +
						info, "User Code Argument Update",
						MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
					{
						foreach (UserCodeRecordItem recordItemToUpdate in recordItemsToUpdate)
						{
							foreach (var rename in renamedIndices)
							{
								recordItemToUpdate.arguments[rename.Key].Name = rename.Value;
							}

							foreach (var retype in retypedIds)
							{
								recordItemToUpdate.arguments[(recordItemToUpdate.arguments.IndexOfId(retype))] =
									new Argument(recordItemToUpdate.arguments,
										newArgs[newArgs.IndexOfId(retype)]);
							}

							for (var index = removedIndices.Count - 1; index >= 0; index--)
							{
								recordItemToUpdate.arguments.RemoveAt(removedIndices[index]);
							}

							foreach (var addedId in addedIds)
							{
								recordItemToUpdate.arguments.Add(newArgs[newArgs.IndexOfId(addedId)]);
							}

							Arguments sortArgs = new Arguments(recordItemToUpdate);
							foreach (var arg in newArgs)
							{
								sortArgs.Add(recordItemToUpdate.arguments[
									recordItemToUpdate.arguments.IndexOfName(arg.Name)]);
							}
							recordItemToUpdate.arguments = sortArgs;
						}
					}
					else { return false; }
				}
			}

			if (argsChanged)
			{
				try
				{
					MethodChanged?.Invoke(this, new MethodChangedArgs(info, existingMethod));
				} catch( Exception ex)
				{
					logger.Warn(() => "Uncaught exception in MethodChanged handler. " + ex?.ToString());
					return false;
				}
			}

			arguments = newArgs;
			if (argsChanged)
			{
				((IArguments)this).Refresh();
			}
			return true;
		}

		void IArguments.Refresh()
		{
			existingMethodInfo = null;

			var method = GetExistingMethodInfo();
			if (method != null)
			{
				Arguments newArgs = new Arguments(this);
				bool needsRefreshing = false;

				for (int i = 0; i < method.Arguments.Count; i++)
				{
					Argument arg = arguments[i];
					UserCodeMethodInfo.TypedArgument typedArg = method.Arguments[i];

					if (arg.Name != typedArg.Name ||
						arg.ValueType != typedArg.Type)
					{
						newArgs.Add(new Argument(newArgs, arg, typedArg.Name, typedArg.Type));
						needsRefreshing = true;
					}
					else
					{
						newArgs.Add(arg);
					}
				}

				if (needsRefreshing)
				{
					arguments = newArgs;
				}
			}
		}

		#endregion private IArgument members
		#region private IRecordItem Members

		GeneratedLinesResult IRecordItem.BuildRecordItemLines(List<string[]> itemLines,
			CodeGenLanguage language, ICodeGenerationUtils utils)
		{
			if (String.IsNullOrEmpty(Method))
				throw new RanorexException("Cannot generate user code because the method name is not valid");

			var retVal = GeneratedLinesResult.ManualGeneratedCodeLines(false);

			{
				string commentOfRecordItem = null;
				string argumentsExpr = string.Empty;

				if (((IArguments)this).Arguments.Count > 0)
				{
					var argumentExprValues = new string[((IArguments)this).Arguments.Count];
					for (int i = 0; i < ((IArguments)this).Arguments.Count; i++)
					{
						var argument = ((IArguments)this).Arguments[i];
						var expr = utils.MakeArgumentExpr(argument);
						argumentExprValues[i] = expr;
					}
					argumentsExpr = ExpressionGenerator.MakeArgumentsExpr(argumentExprValues);
				}

				var returnExpression = ExpressionGenerator.MakeVarReturnExpr(ref argumentsExpr, (IArguments)this);
				var mi = this.MethodInfo;
				var methodName = mi.IsExternalTestMethod ? mi.RelativeFullName : mi.Name;

				itemLines.Add(new[] { commentOfRecordItem, returnExpression + methodName, argumentsExpr });
			}

			return retVal;
		}

		private const string ArgButtonText = "Args...";
		private const string NoMethodNameText = "(No method name)";

		Control IRecordItem.CreateEditorControl(string fieldName, ListViewItem.ListViewSubItem subItem,
			IEditorControlFactory controlFactory, out bool isDefaultControl, ExtendedCreateControlArgs args)
		{
			if (fieldName == MethodnameField)
			{
				isDefaultControl = true;

				//Get method info/signature for the current Userrecord item
				//User may have deleted the method info from the code, so we need to check if the current method is still there
				//If it is not part of the current method info list, we must add it to be visible as an option in the dropdown list

				UserCodeMethodInfo currentMethodInfo = MethodInfo;
				string editorText = null;

				//Get all method infos, inherited, localmethodinfo and external
				var methods = new List<object>(GetMethodStandardValues(Owner, false, true));
				methods.Add(args.CreateCustomCommandWrapper);

				bool methodInfoExistInCode = false;

				//Editor text will be overwritten if the currentMethodInfo has been removed from the code
				if (currentMethodInfo != null)
				{
					editorText = currentMethodInfo.Name;
					methodInfoExistInCode = currentMethodInfo.IsExternalTestMethod || currentMethodInfo.IsInherited;

					//If the methods list doesn't contain the UcMi from the current
					//This is usually the case if the user has deleted the method from the code
					if (!methods.Contains(currentMethodInfo.ValueWrapper))
					{
						//Add the current method so it displayed in the combobox
						methods.Insert(0, currentMethodInfo.ValueWrapper);
					}
				}
				//Indicates if the ellipsis arg button should be displayed or not
				bool canCreateArgs = ((IArguments)this).IsBrowsable;

				Control comboBox = controlFactory.CreateCustomEditComboBox(methodInfoExistInCode ?
					currentMethodInfo?.ValueWrapper.ToString() : editorText, null, subItem.Bounds, methods, false, null,
					canCreateArgs ? args.LabelExtArgsClickedHandler : null, "Name", canCreateArgs ? ArgButtonText : null, methodInfoExistInCode);
				comboBox.Text = editorText;

				return comboBox;
			}
			isDefaultControl = false;
			return null;
		}

		RecordItemCells IRecordItem.FillRecordItem(ListViewItem owner, Color variableColor)
		{
			string recordItemText = (MethodInfo != null ?
				RecordItemHelpers.GetIArgumentsItemText(MethodInfo.ValueWrapper.WrappedInfo.Name, this) :
				NoMethodNameText);

			var argSubItems = RecordItemHelpers.CreateArgumentSubItems(owner, this, variableColor, 5);

			return new RecordItemCells
			{
				FreeCell0 = RecordItemHelpers.CreateSubItem(owner, MethodnameField, recordItemText, null, this, variableColor),
				FreeCell1 = argSubItems[0],
				FreeCell2 = argSubItems[1],
				FreeCell3 = argSubItems[2],
				FreeCell4 = argSubItems[3],
				FreeCell5 = argSubItems[4],
			};
		}

		bool IRecordItem.UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem, CaseInsensitiveString selectedVariable)
		{
			if (fieldName == MethodnameField)
			{
				try
				{
					var wrapper = selectedItem as UserCodeMethodInfo.StandardValueWrapper;

					if (wrapper != null && (editorText.Contains("(") || editorText == wrapper.Name))
					{
						UserCodeMethodInfo info = ((UserCodeMethodInfo.StandardValueWrapper)selectedItem).WrappedInfo;
						if (MethodInfo != info)
						{
							MethodInfo = info;
						}
					}
					else if (!String.IsNullOrEmpty(editorText) && !editorText.Contains("..."))
					{
						Method = editorText;
						UserCodeMethodInfo codeInfo = new UserCodeMethodInfo(editorText, MethodInfo.Namespace,
							MethodInfo.Classname, MethodInfo.ReturnType, MethodInfo.Arguments);
						MethodInfo = codeInfo;
					}
					return true;
				}
				catch (Exception e)
				{
					MessageBox.Show(Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage(e), "Error",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			return false;
		}

		Ranorex.Core.Controls.ColumnHeaders IRecordItem.GetColumnHeaders()
		{
			return new ColumnHeaders(HeaderTag, "", "");
		}

		#endregion IRecordItem Members
		#region private IReturnVariable Members

		string IReturnVariable.ReturnValueTarget
		{
			get {
				return returnValueTarget;
			}
		}

		Type IReturnVariable.ReturnType
		{
			get
			{
				return GetExistingMethodInfo()?.ReturnType ?? returnType ?? typeof(void);
			}
		}

		CaseInsensitiveString IReturnVariable.ReturnVariable
		{
			get
			{
				return GetBoundVariableName(returnValueTarget) ?? (CaseInsensitiveString)string.Empty;
			}
			set
			{
				Bind(returnValueTarget, value);
			}
		}

		#endregion IReturnVariable Members

		#endregion private methods
		#endregion methods

		#region fields

		string methodName;
		string @namespace;
		string className;

		bool isExternalTestMethod;

		Type returnType;

		UserCodeMethodInfo existingMethodInfo;
		Arguments arguments;

		const string HeaderTag = "Method";
		#endregion fields

		#region public delegates

		/// <summary>
		/// The method definition handler for user code calls
		/// </summary>
		/// <param name="ucri">The user code record item associated with the type expression</param>
		public delegate List<UserCodeMethodInfo> QueryMethodInfoHandler(UserCodeRecordItem ucri);

		/// <summary>
		/// The method lookup for user code calls
		/// </summary>
		/// <param name="fileName">The record table file path</param>
		/// <param name="filterOnMostRecent">Filter only on entries with the most recent assembly timestamp.</param>
		/// <returns></returns>
		public static Func<string, bool, IEnumerable<UserCodeMethodInfo>> QueryMethodNameStandardValues { get; set; }

		#endregion public delegates
	}
}
#endregion UserCodeRecordItem
