/*
 * Generates the source text of a repository's classes by running a C# or VB.NET template through a
 * TemplateParser and answering its callbacks with data from the repository. Generate builds an
 * instance. Its constructor picks the template, numbers folders that share a name and wires four
 * handlers, and GenerateInternal then applies the template to the root folder. EnterContext
 * supplies the lists a template section repeats over, RequestConditional answers boolean switches,
 * and RequestField turns the current user item into text. Each name helper goes through the code
 * generator's cached name fixing.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Data;
using Ranorex.Core.Resolver;
using Ranorex.Libs;
using Ranorex.Common.Extensions;

namespace Ranorex.Core.Repository
{
	public sealed class RepositoryClassGenerator
	{
		/// <summary>
		/// Template text is decoded at most once per language and kept in static fields shared by
		/// every instance. An unsupported language throws before any parser exists. When resources
		/// are off, the image file name is blanked, so RESOURCE_FILE yields an empty literal.
		/// </summary>
		RepositoryClassGenerator(ElementRepository repo, CodeGenLanguage language, string imageResourceFileName, bool usingImageResource, string rootNamespace)
		{
			codeGenerator = new CodeGenerator(language, rootNamespace, repo.GeneratedCodeNamespace);

			this.imageResourceFileName = usingImageResource ? imageResourceFileName : string.Empty;
			this.usingImageResource = usingImageResource;
			this.repo = repo;
			string templateText;
			switch(language)
			{
				case CodeGenLanguage.CSharp:
					templateText = csTemplate ??= StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_Repository_CS);
					break;
				
				case CodeGenLanguage.VBNet:
					templateText = vbTemplate ??= StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_Repository_VB);
					break;
				
				default:
					throw new RanorexException("Invalid language: " + language);
			}

			tp = new TemplateParser(templateText, 8192);
		
			MapFolderInstances();
		
			tp.EnterContext += tp_EnterContext;
			tp.LeaveContext += tp_LeaveContext;
			tp.RequestConditional += tp_RequestConditional;
			tp.RequestField += tp_RequestField;
		}

		/// <summary>
		/// Each call builds a fresh generator, so folder numbering and parser state are not carried
		/// between repositories.
		/// </summary>
		public static string Generate(ElementRepository repo, CodeGenLanguage language, string imageResourceFileName, bool usingImageResource, string rootNamespace)
		{
			var generator = new RepositoryClassGenerator(repo, language, imageResourceFileName, usingImageResource, rootNamespace);
			return generator.GenerateInternal();
		}

		public static string GetLanguageFileExt(CodeGenLanguage language)
		{
			return language switch
			       {
				       CodeGenLanguage.CSharp => ".cs",
				       CodeGenLanguage.VBNet => ".vb",
				       _ => throw new ArgumentException("Unknown code language '" + language + ".")
			       };
		}

		static void tp_LeaveContext(object sender, TemplateContext e)
		{
		}

		/// <summary>
		/// Looks up the item's capability, then the adapter type registered under that capability's
		/// name. If either lookup fails, the fixed name Ranorex.Unknown is returned.
		/// </summary>
		static string BuildItemFullTypeName(RepositoryItem item)
		{
			if(ElementEngine.Instance.Capabilities.TryGetValue(item.CapabilityName, out var capability) && ElementEngine.Instance.AdapterTypes.TryGetValue(capability.Name, out var type))
				return type.FullName;
		
			return "Ranorex.Unknown";
		}

		/// <summary>
		/// Numbers folders per upper-cased base name in AllFolders order. For example, folders
		/// "login", "Login" and "login" get 0, 1 and 2, and MakeFolderTypeName turns them into
		/// LoginFolder, LoginFolder1 and LoginFolder2. App folders share the counter, so an app
		/// folder "Main" followed by a folder "Main" gives MainAppFolder and MainFolder1.
		/// </summary>
		void MapFolderInstances()
		{
			// Mapping: baseName = folder name with upper-case first letter, entry = lastInstance
			var generatedNames = new Dictionary<string, int>();

			foreach(var item in repo.AllFolders)
			{
				var baseName = StringTools2.UpCaseFirst(item.Name);
				int instance;
				if(generatedNames.TryGetValue(baseName, out instance))
					instance++;
				else
					instance = 0;

				folderInstances[item] = instance;
				generatedNames[baseName] = instance;
			}
		}

		string GenerateInternal()
		{
			return tp.Apply(repo.RootFolder);
		}

		string FixNameSimpleCached(string name)
		{
			return codeGenerator.FixNameCached(name, string.Empty);
		}

		/// <summary>
		/// Casts the user item to each possible kind once. Labels are then tested in order, and the
		/// first match sets Result and returns. For the *_ESCAPED variants a prefix match plus a
		/// length check picks the escaped form: REPO_CLASSNAME_ESCAPED has 22 characters and is
		/// escaped, while REPO_CLASSNAME has 14 and is left plain.
		/// </summary>
		void tp_RequestField(object sender, TemplateContext e)
		{
			var folder = e.UserItem as RepositoryFolder;
			var item = e.UserItem as RepositoryItem;
			var regEntry = e.UserItem as RepositoryEntry;
			var image = e.UserItem as string[];

			if(e.Label.StartsWith("REPO_CLASSNAME"))
			{
				var className = repo.GeneratedCodeClassName;
				if(e.Label.Length == "REPO_CLASSNAME_ESCAPED".Length)
					className = codeGenerator.EscapeNameCached(className, false);

				e.Result = className;
				return;
			}
		
			if(e.Label == "ROOT_INDENT")
			{
				// Indentation is emitted only when the output is wrapped in a namespace.
				e.Result = codeGenerator.IsNamespaceEmpty ? string.Empty : codeGenerator.IndentString;
				return;
			}
			
			if(e.Label == "RESOURCE_FILE")
			{
				e.Result = StringTools.MakeStringLiteral(imageResourceFileName ?? string.Empty, codeGenerator.Language);
				return;
			}
			
			if(e.Label == "REPO_FOLDER_BASEPATH" && folder != null)
			{
				// A rooted folder takes the base path of its best rooted parent or of itself. A
				// folder that is not rooted yields an empty string literal.
				var str = (folder.IsRooted ? folder.GetBestRootedParentFolderOrSelf().RelativeBasePath.ToString() : string.Empty);
				e.Result = StringTools.MakeStringLiteral(str, codeGenerator.Language);

				return;
			}
			
			if(e.Label == "REPO_FOLDER_FULLTYPENAME")
			{
				// Folder types are addressed through the generated class name plus "Folders.",
				// followed by the numbered type name.
				e.Result = repo.GeneratedCodeClassName + "Folders." + MakeFolderTypeName(folder);
				return;
			}
		
			if(e.Label == "REPO_FOLDER_LNAME")
			{
				e.Result = MakeFolderFieldName(folder);
				return;
			}
			
			if(e.Label.StartsWith("REPO_FOLDER_NAME"))
			{
				var name = MakeFolderPropName(folder);
				if(e.Label.Length == "REPO_FOLDER_NAME_ESCAPED".Length)
					name = codeGenerator.EscapeNameCached(name, false);
			
				e.Result = name;
				return;
			}

			if(e.Label == "REPO_FOLDER_CLASSNAME")
			{
				e.Result = MakeFolderTypeName(folder);
				return;
			}

			if(e.Label == "REPO_FOLDER_TIMEOUT" && folder != null)
			{
				e.Result = folder.SearchTimeout.Milliseconds;
				return;
			}
		
			if(e.Label == "REPO_FOLDER_ENSUREVISIBLE")
			{
				e.Result = NullableBoolToString(regEntry.UseEnsureVisible);
				return;
			}
		
			if(e.Label == "REPO_ITEM_FULLTYPENAME")
			{
				e.Result = BuildItemFullTypeName(item);
				return;
			}
		
			if(e.Label.StartsWith("REPO_ITEM_NAME"))
			{
				var name = MakeItemPropName(item);
				if(e.Label.Length == "REPO_ITEM_NAME_ESCAPED".Length)
					name = codeGenerator.EscapeNameCached(name, false);
			
				e.Result = name;
				return;
			}

			// When the user item is an image triple, REPO_ITEM_LNAME is answered at the end of
			// this method from the triple's third element instead.
			if(image == null && e.Label == "REPO_ITEM_LNAME")
			{
				e.Result = MakeItemFieldName(item);
				return;
			}

			if(e.Label == "REPO_ITEM_PATH" && item != null)
			{
				e.Result = StringTools.MakeStringLiteral(item.RelativePath.ToString(), codeGenerator.Language);
				return;
			}
			
			if(e.Label == "REPO_ITEM_ROBUST_PATH" && item != null)
			{
				var str = item.RobustPath != null ? item.RobustPath.ToString() : string.Empty;
				e.Result = StringTools.MakeStringLiteral(str, codeGenerator.Language);

				return;
			}

			if(e.Label == "REPO_ITEM_TIMEOUT" && item != null)
			{
				e.Result = item.SearchTimeout.Milliseconds;
				return;
			}
			
			if(e.Label == "REPO_ITEM_ENSUREVISIBLE" && regEntry != null)
			{
				e.Result = NullableBoolToString(regEntry.UseEnsureVisible);
				return;
			}
			
			if(e.Label == "REPO_NAMESPACE")
			{
				e.Result = codeGenerator.EscapeNameCached(repo.GeneratedCodeNamespace, true);
				return;
			}
		
			if(e.Label == "ENTRY_GUID")
			{
				e.Result = regEntry.Id;
				return;
			}
		
			if(e.Label == "VARIABLE_GUID")
			{
				// If the variable is not found, no later label matches, so Result stays unset.
				if(repo.VariableStore.TryGetVariableStoreEntry((CaseInsensitiveString)e.UserItem, out var var))
				{
					e.Result = var.Id;
					return;
				}
			}

			if(e.Label.StartsWith("REPO_VARIABLE_NAME"))
			{
				var str = FixNameSimpleCached(((CaseInsensitiveString)e.UserItem).ToString());
				if(e.Label.Length == "REPO_VARIABLE_NAME_ESCAPED".Length)
					str = codeGenerator.EscapeNameCached(str, false);
			
				e.Result = str;
				return;
			}
			
			if(e.Label == "REPO_VARIABLE_DEFAULTVALUE")
			{
				// A variable without a default value becomes an empty string literal.
				var dv = repo.VariableStore.GetDefaultValue((CaseInsensitiveString)e.UserItem) ?? string.Empty;
				e.Result = StringTools.MakeStringLiteral(dv, codeGenerator.Language);
				return;
			}


			// Image triples come from tp_EnterContext: index 0 holds the guid, 1 the fixed image
			// name and 2 the owning item's field name.
			if(e.Label == "REPO_ITEM_IMAGE_GUID")
			{
				e.Result = image[0];
				return;
			}
			
			if(e.Label == "REPO_ITEM_IMAGE_NAME")
			{
				e.Result = image[1];
				return;
			}

			if(image != null && e.Label == "REPO_ITEM_LNAME")
			{
				e.Result = image[2];
			}
		}

		/// <summary>
		/// Unlike RequestField, the first checks do not return, but the labels are distinct, so at
		/// most one branch sets Result.
		/// </summary>
		void tp_RequestConditional(object sender, TemplateContext e)
		{
			if(e.Label == "IS_NAMESPACE_EMPTY")
			{
				e.Result = codeGenerator.IsNamespaceEmpty;
			}
		
			var item = e.UserItem as RepositoryEntry;
			if(item != null)
			{
				if(e.Label == "USE_REC_IMAGE_LITERAL")
					e.Result = !usingImageResource || string.IsNullOrEmpty(imageResourceFileName) || item.Images.Count == 0;
				
				if(e.Label == "REPO_GENERATE_SELF_PROP")
				{
					RepositoryFolder folder;
					// A self property is generated for any entry not named with the self keyword.
					// A self-named entry gets one only when its parent is rooted and is not the
					// repository root.
					e.Result = item.Name != RepositoryFolder.SelfKeyword
					           || ((folder = item.ParentFolder) != repo.RootFolder && folder.IsRooted);
				}
			}
			
			var f = e.UserItem as RepositoryFolder;
			if(f != null)
			{
				if(e.Label == "REPO_FOLDER_USECACHE")
				{
					// Only rooted folders are read as RootedRepositoryFolder for UseCache. Other
					// folders yield false.
					e.Result = f.IsRooted && (f as RootedRepositoryFolder).UseCache;
					return;
				}
				
				if(e.Label == "REPO_FOLDER_ISAPPFOLDER")
				{
					e.Result = f is RepositoryAppFolder;
					return;
				}
				
				if(e.Label == "REPO_FOLDER_HASCHILDREN_OR_HASVARIABLES")
				{
					// A non-empty variable store makes this true for every folder, even one
					// without children.
					e.Result = f.Children.Count > 0 || !repo.VariableStore.IsEmpty;
					return;
				}
				
				if(e.Label == "REPO_FOLDER_ISROOTEDORHASCHILDREN")
				{
					e.Result = f.IsRooted || f.Children.Count > 0;
					return;
				}
				
				if(e.Label == "REPO_FOLDER_HASCHILDFOLDERS")
				{
					e.Result = f.AllChildFolders.Count > 0;
				}
			}
		}

		/// <summary>
		/// Supplies the collection a template section repeats over. Labels that do not match leave
		/// Result unset.
		/// </summary>
		void tp_EnterContext(object sender, TemplateContext e)
		{
			var it = e.UserItem as RepositoryItem;
			if(it != null && e.Label == "REPO_ITEM_IMAGE_PROPS")
			{
				var images = new List<string[]>();
				foreach(var kvp in it.Images)
				{
					// The element order must match the indexes read by REPO_ITEM_IMAGE_GUID,
					// REPO_ITEM_IMAGE_NAME and REPO_ITEM_LNAME in tp_RequestField.
					var arr = new string[] {
						/* guid */ kvp.Value.Guid,
						/* name */ FixNameSimpleCached(kvp.Key),
						/* item name */ MakeItemFieldName(it)
					};
					images.Add(arr);
				}
				e.Result = images;
				return;
			}
		
		
			var f = e.UserItem as RepositoryFolder;
			if(f == null)
				return;

			if(e.Label == "REPO_FOLDER_VARS" || e.Label == "REPO_FOLDER_VARS_INIT"
			   || e.Label == "REPO_FOLDER_PROPS" || e.Label == "REPO_STATIC_FOLDER_PROPS")
			{
				// All four folder sections share the same list of direct child folders, in
				// Children order.
				var children = new List<RepositoryFolder>();
				foreach(var ch in f.Children)
				{
					if(ch is RepositoryFolder folder)
						children.Add(folder);
				}
				e.Result = children;
				return;
			}

			if(e.Label == "REPO_ITEM_PROPS" || e.Label == "REPO_ITEM_PROPS_WITH_SELF")
			{
				var items = new List<RepositoryItem>();
				// A synthetic self item stands for the folder itself. It is built when the section
				// asks for it or when the folder has images, so those images also get properties.
				// It uses the folder's effective base path for both paths, a zero timeout and the
				// folder's Id, so ENTRY_GUID resolves to the folder.
				if(e.Label == "REPO_ITEM_PROPS_WITH_SELF" || f.Images.Count > 0)
				{
					var selfItem = new RepositoryItem(repo,
					                                  f,
					                                  RepositoryFolder.SelfKeyword,
					                                  f.CapabilityName,
					                                  f.EffectiveBasePath,
					                                  f.EffectiveBasePath,
					                                  Ranorex.Duration.Zero,
					                                  f.UseEnsureVisible) {
						                                     Id = f.Id
					                                     };
					foreach(var kvp in f.Images)
						((ICollection<KeyValuePair<string, CompressedImage>>)selfItem.Images).Add(kvp);
				
					items.Add(selfItem);
				}

				foreach(var ch in f.Children)
				{
					var item = ch as RepositoryItem;
					if(item != null)
						items.Add(item);
				}
				e.Result = items;
				return;
			}
		
			if(e.Label == "REPO_FOLDER_CLASSES")
			{
				// Uses AllChildFolders rather than the direct-children filter used for the
				// property sections.
				e.Result = f.AllChildFolders;
				return;
			}
		
			if(e.Label == "REPO_VARIABLES")
			{
				e.Result = repo.VariableStore.VariableNames;
				return;
			}
		}

		string MakeItemPropName(RepositoryItem it)
		{
			return FixNameSimpleCached(it.Name);
		}

		/// <summary>
		/// Lower-cases the whole name before fixing, so "LoginButton" becomes the field name
		/// "loginbutton". The property name keeps its case.
		/// </summary>
		string MakeItemFieldName(RepositoryItem it)
		{
			return FixNameSimpleCached(it.Name.ToLowerInvariant());
		}

		string MakeFolderPropName(RepositoryFolder f)
		{
			return FixNameSimpleCached(f.Name);
		}

		string MakeFolderFieldName(RepositoryFolder f)
		{
			return FixNameSimpleCached(f.Name.ToLowerInvariant());
		}

		/// <summary>
		/// A number suffix is added only for instances above zero. For example, app folder "main"
		/// with instance 0 becomes MainAppFolder, and with instance 2 it becomes MainAppFolder2. A
		/// folder missing from the map gets no suffix.
		/// </summary>
		string MakeFolderTypeName(RepositoryFolder f)
		{
			string instance;
			int number;
			if(folderInstances.TryGetValue(f, out number) && number > 0)
				instance = number.ToString();
			else
				instance = string.Empty;

			var typeName = StringTools2.UpCaseFirst(f.Name + ((f is RepositoryAppFolder) ? "AppFolder" : "Folder") + instance);
			return FixNameSimpleCached(typeName);
		}

		/// <summary>
		/// An unset value becomes the language's null literal instead of a boolean literal.
		/// </summary>
		string NullableBoolToString(bool? value)
		{
			if(value.HasValue)
				return StringTools.MakeBoolLiteral(value.Value, codeGenerator.Language);
		
			return StringTools.MakeNullLiteral(codeGenerator.Language);
		}


		/// <summary>
		/// Filled once by MapFolderInstances in the constructor and only read afterwards, by
		/// MakeFolderTypeName.
		/// </summary>
		readonly Dictionary<RepositoryFolder, int> folderInstances = new Dictionary<RepositoryFolder, int>();
		readonly string imageResourceFileName;
		readonly TemplateParser tp;
		
		static string csTemplate;
		static string vbTemplate;
		
		readonly ElementRepository repo;
		readonly CodeGenerator codeGenerator;
	
		readonly bool usingImageResource;
	}
}
