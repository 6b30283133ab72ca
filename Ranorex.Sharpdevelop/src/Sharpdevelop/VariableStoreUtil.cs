/*
 * Finds Ranorex test variables, meaning properties tagged with TestVariableAttribute, in the code
 * classes behind recordings and repositories, and uses SharpDevelop's parser and refactoring
 * services to handle their code references. The internal GetReferencedVariableNames walks the code
 * files from GetCodeFpis and adds to e.VariableNames each variable property that has at least one
 * reference. UpdateChangedVariableNames compares an old and a new compilation unit and renames
 * references to variables whose property name changed. Both paths show a wait dialog, and the
 * search stops early when it is cancelled.
 */
using System;
using System.Collections.Generic;
using Ranorex.Controls;
using Ranorex.Core.Data;
using Ranorex.Core.Repository;
using Ranorex.Core.Recorder;
using Ranorex.Core.Testing;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Refactoring;
using System.Linq;

namespace Ranorex.Sharpdevelop
{
	public class VariableStoreUtil
	{
		/// <summary>
		/// A recording gives its single code file, and an open repository gives each file in its
		/// view content's code file list. Any other container, an unopened repository or an unknown
		/// recording file gives an empty list. ConvertAll can leave null entries where FindFile
		/// finds nothing, so callers check each item.
		/// </summary>
		public static List<FileProjectItem>				GetCodeFpis(IVariableBindingContainer bc)
		{
			var codeFpis =								new List<FileProjectItem>();
			
			if (bc is RecordTable)
			{
				var recordingFpi =						ProjectService.FindFile((bc as RecordTable).FileName);
				if (recordingFpi != null)
				{
					codeFpis.Add(RecorderUtil.GetRecordingCodeFpi(recordingFpi));
				}
			}
			else if (bc is ElementRepository)
			{
				var viewContent =						RepositoryUtil.GetOpenedRepositoryOrRecorderViewContent(bc as ElementRepository);
				if (viewContent != null)
				{
					codeFpis =							viewContent.GetRepoCodeFileList().ConvertAll<FileProjectItem>(f => ProjectService.FindFile(f));
				}
			}
			
			return codeFpis;
		}
		
		public static void							GetReferencedVariableNames(ReferencedVariableNamesArgs e, FileProjectItem codeFpi, IProgressMonitor monitor)
		{
			// The search is skipped while the parser thread is still loading the solution's
			// projects.
			if (ParserService.LoadSolutionProjectsThreadRunning)
			{
				return;
			}
			
			if (monitor.CancellationToken.IsCancellationRequested)
			{
				return;
			}
			
			if (codeFpi == null)
			{
				return;
			}
			
			IClass	codeClass;
			
			// Only the first class in the file's parse information is inspected.
			if ((codeClass = GetCodeClass(codeFpi.FileName, e.Container)) != null)
			{
				var	variableRefList =			new List<string>();
				
				foreach (var iProperty in codeClass.Properties)
				{
					if (monitor.CancellationToken.IsCancellationRequested)
					{
						return;
					}
					
					foreach (var attr in iProperty.Attributes)
					{
						if (IsVariableAttribute(attr))
						{
							// A name already in the list is not searched again, so a variable
							// found through one code file is skipped for the next.
							if (!e.VariableNames.Contains(iProperty.Name))
							{
								if (GetVariableRefList(monitor, iProperty, variableRefList).Count > 0 &&
								    !e.VariableNames.Contains(iProperty.Name))
								{
									e.VariableNames.Add(iProperty.Name);
								}
								
								// The property is handled once, even if it carries several
								// variable attributes.
								break;
							}
						}
					}
				}
			}
		}
		
 		/// <summary>
 		/// Returns null for an empty file name, for missing parse information, or for a unit with
 		/// no classes.
 		/// </summary>
 		public static IClass					GetCodeClass(string fileName, IVariableBindingContainer bc)
		{
			ICompilationUnit				compilationUnit		= null;
			ParseInformation				parseInfo;
			IClass							codeClass			= null;

			if (!string.IsNullOrEmpty(fileName))
			{
				if ((parseInfo = ParserService.GetParseInformation(fileName)) != null)
				{
					if ((compilationUnit = parseInfo.CompilationUnit) != null &&
					    compilationUnit.Classes.Count > 0)
					{
						codeClass =					compilationUnit.Classes[0];
					}
				}
			}
			
			return codeClass;
		}
		
		internal static void						UpdateChangedVariableNames(ICompilationUnit oldCompilationUnit, ICompilationUnit newCompilationUnit)
		{
			// Renames run only when both units have a class and neither one has compile errors.
			if (oldCompilationUnit == null ||
			    oldCompilationUnit.Classes.Count < 1 ||
			    newCompilationUnit == null ||
			    newCompilationUnit.Classes.Count < 1 ||
			    oldCompilationUnit.ErrorsDuringCompile ||
			    newCompilationUnit.ErrorsDuringCompile)
			{
				return;
			}
			
			FileProjectItem	newCodeFpi		= null;
			FileProjectItem	newBcFpi		= ProjectService.FindFile(newCompilationUnit.FileName);
			
			if (newBcFpi != null &&
			    FpiUtil.IsRecCodeOrRepCodeFpi(newBcFpi))
			{
				// The code file is the item that this recording or repository code file depends
				// upon.
				newCodeFpi					= ProjectService.FindFileByID(newBcFpi.DependentUponID);
			}
			if (newCodeFpi != null)
			{
				// Variables are matched by the attribute's first argument. For example, a property
				// tagged with "user" that is renamed from UserName to Login has each reference to
				// UserName renamed to Login.
				var	oldVars			= new Dictionary<string, IProperty>(StringComparer.Ordinal);
				var	newVars			= new Dictionary<string, IProperty>(StringComparer.Ordinal);
				
				CollectVariables(oldCompilationUnit.Classes[0], oldVars);
				CollectVariables(newCompilationUnit.Classes[0], newVars);
				
				var	variableRefList		= new List<string>();
				
				foreach (var old in oldVars)
				{
					IProperty	variable;
					var			oldVariable	= old.Value;
					
					if (newVars.TryGetValue(old.Key, out variable))
					{
						if (oldVariable.Name != variable.Name)
						{
							using (var aw = AsynchronousWaitDialog.ShowWaitDialog("Updating variable code reference names", false))
							{
								var	referenceList	= GetVariableRefList(aw, oldVariable, variableRefList);
								
								if (referenceList.Count > 0)
								{
									FindReferencesAndRenameHelper.RenameReferences(referenceList, variable.Name);
								}
							}
						}
					}
				}
			}
		}
		
		internal static void						GetReferencedVariableNames(ReferencedVariableNamesArgs e)
		{
			using (var aw = AsynchronousWaitDialog.ShowWaitDialog("Searching for variable code references", true))
			{
				foreach (var codeFpi in GetCodeFpis(e.Container))
				{
					if (codeFpi != null)
					{
						GetReferencedVariableNames(e, codeFpi, aw);
					}
				}
				
				// Tells the caller whether the dialog was cancelled, in which case the name list
				// may be incomplete.
				e.RequestCancelled							= aw.CancellationToken.IsCancellationRequested;
			}
		}
		
		/// <summary>
		/// When ignoreList is null or empty, a new list of all primary code file names is built and
		/// passed to FindReferences in its place. A null result or a cancelled monitor gives an
		/// empty list, so callers only need to test Count.
		/// </summary>
		static List<Reference>					GetVariableRefList(IProgressMonitor monitor, IProperty p, List<string> ignoreList)
		{
			if (ignoreList == null || ignoreList.Count < 1)
			{
				ignoreList							= FpiUtil.FindAllPrimaryCodeFiles().ConvertAll<string>(fpi => fpi.FileName);
			}
			
			var	refList								= RefactoringService.FindReferences(p, monitor, ignoreList);
			
			if (refList != null &&
			    (monitor == null || !monitor.CancellationToken.IsCancellationRequested))
			{
				return								refList;
			}
			
			return									new List<Reference>();	
		}
		
		static bool								IsVariableAttribute(IAttribute attr)
		{
			var	attrAsR2					= attr.AttributeType as AttributeReturnType;
			// The "Attribute" suffix lets a reference written as TestVariable match the type name
			// TestVariableAttribute. Any other kind of attribute type gives "" and fails the
			// check.
			var	name						= attrAsR2 != null ? attrAsR2.NameInternal + "Attribute" : "";
			
			return								name == typeof(TestVariableAttribute).Name;
		}
		
		static void								CollectVariables(IClass iClass, Dictionary<string, IProperty> vars)
		{
			foreach (var p in iClass.Properties)
			{
				foreach (var attr in p.Attributes)
				{
					if (IsVariableAttribute(attr) &&
					    attr.PositionalArguments != null &&
					    attr.PositionalArguments.Count > 0)
					{
						// The key is the attribute's first positional argument, not the property
						// name. A later property with the same argument overwrites the earlier
						// one.
						vars[attr.PositionalArguments[0] as string]	= p;
						break;
					}
				}
			}
		}
	}
}
