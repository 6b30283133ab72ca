/*
 * When a project finishes loading and the auto-add option is on, brings an MSBuild-based project
 * in line with Ranorex needs. It raises the target framework to 4.8 and ensures the install-path
 * property, the RanorexTargetsPath property and their import. It then rewrites existing Ranorex
 * references, adds missing required ones and drops obsolete ones, and rebuilds and saves the
 * project only if a step reports a change. Separate public helpers add or remove a single assembly
 * reference, matched by short name, through ProjectService.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;
using Microsoft.Build.Construction;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Sharpdevelop;

#endregion

namespace Ranorex.Addins
{
	internal static class MsBuildProjectUtil
	{
		/// <summary>
		/// Any reference whose unevaluated Include contains this name is always rewritten, even
		/// when the user has set a version, SpecificVersion or HintPath.
		/// </summary>
		private const string ranorexVersionPropertyName = "RanorexVersion";
		private const string ranorexTargetsPathPropertyName = "RanorexTargetsPath";
		/// <summary>
		/// MSBuild property function that reads InstallDir from the 64-bit registry view, then the
		/// 32-bit one, and appends \Bin to the result.
		/// </summary>
		private static readonly string rxRegistryInstallPath =
			@"$([MSBuild]::GetRegistryValueFromView('" +
			(@"HKEY_LOCAL_MACHINE\SOFTWARE\Ranorex\Studio ").Trim() +
			@"', 'InstallDir', null, RegistryView.Registry64, RegistryView.Registry32))\Bin";

		/// <summary>
		/// Matches strong-name style includes such as "Ranorex.Core, Version=…", which are treated
		/// as user-pinned and left alone.
		/// </summary>
		private static readonly Regex referenceIncludeVersionPartRegex = new Regex("Version\\s*=", RegexOptions.IgnoreCase | RegexOptions.Compiled);

		/// <summary>
		/// Order matters: existing references are snapshotted into the dictionary before missing
		/// ones are added. The update and removal steps therefore only see references that were
		/// present at load.
		/// </summary>
		public static void UpdateMsBuildProject(ProjectBindingService.ProjectLoadedEventArgs e)
		{
			var enableAddingIntegrationLibs = AlvoViaOptions.RxAutoAddAssembliesOnProjectLoad;
			if (!enableAddingIntegrationLibs)
				return;

			if (!(e.Project is MSBuildBasedProject msBuildProject))
				return;

			EnsureDotNet48TargetFrameworkVersion(msBuildProject);

			var importsModified = EnsureRxTargetsImportExists(msBuildProject);
			var referencedRanorexAssemblies = new Dictionary<string, ReferenceProjectItem>();

			// Keyed by short name, so if two references share a short name, the later one
			// overwrites the earlier.
			foreach (var existingRanorexRef in GetReferencedRanorexAssemblies(msBuildProject))
				referencedRanorexAssemblies[existingRanorexRef.AssemblyName.ShortName] = existingRanorexRef;

			var existingRefsModified = UpdateExistingRanorexReferences(msBuildProject, referencedRanorexAssemblies);
			var missingRefsAdded = AddMissingRanorexReferences(msBuildProject);
			var superfluousRefsRemoved = RemoveSuperfluousRanorexReferences(msBuildProject, referencedRanorexAssemblies);
			if (existingRefsModified || missingRefsAdded || superfluousRefsRemoved || importsModified)
				UpdateMsBuildProject(msBuildProject);
		}

		public static bool EnsureAssemblyReferenceAdded(IProject project, Assembly asm)
		{
			if (ContainsRef(project, asm, out _))
				return false;

			var itemToAdd = CreateAsmRef(asm.GetName(), project);
			ProjectService.AddProjectItem(project, itemToAdd, true, true, true);
			return true;
		}

		public static bool EnsureAssemblyReferenceRemoved(IProject project, Assembly asm)
		{
			if (!ContainsRef(project, asm, out var found))
				return false;

			ProjectService.RemoveProjectItem(project, found);
			return true;
		}

		/// <summary>
		/// Takes the first Reference item whose short name equals the assembly's simple name,
		/// ignoring case.
		/// </summary>
		private static bool ContainsRef(IProject project, Assembly asm, out ReferenceProjectItem found)
		{
			found = AllProjectReferencedAssemblies(project)
				.FirstOrDefault(r => r.ShortName.Equals(asm.GetName().Name, StringComparison.OrdinalIgnoreCase));
			return found != null;
		}

		private static void UpdateMsBuildProject(MSBuildBasedProject msBuildProject)
		{
			// Rebuilds the item list from the MSBuild file with the assembly check enabled, then
			// writes the project to disk.
			msBuildProject.CreateItemsListFromMSBuild(skipAssemblyCheck: false);
			msBuildProject.Save();
		}

		private static readonly Version DotNet462 = new(4, 6, 2);
		private static readonly Version DotNet48 = new(4, 8);

		private static void EnsureDotNet462TargetFrameworkVersion(MSBuildBasedProject msBuildProject)
		{
			// The project file may not define TargetFrameworkVersion at all.
			// Treat undefined values as 0.0 so the update logic
			// can safely override them with the required version.
			var currentTargetFrameworkVersion = msBuildProject
				.GetEvaluatedProperty("TargetFrameworkVersion") ?? "0.0";

			// Example: "v4.7.2" trims to "4.7.2", which is below 4.6.2? No, so nothing changes;
			// "v4.5" is below, so it becomes "v4.6.2".
			if (new Version(currentTargetFrameworkVersion.TrimStart('v')) < DotNet462)
			{
				msBuildProject.TargetFrameworkVersion = "v" + DotNet462.ToString(3);

				// Writes an empty TargetFrameworkProfile only when the property is absent, so an
				// existing profile value is kept.
				if (msBuildProject.GetUnevaluatedProperty("TargetFrameworkProfile") is null)
					msBuildProject.SetProperty("TargetFrameworkProfile", "");
			}
		}

		private static void EnsureDotNet48TargetFrameworkVersion(MSBuildBasedProject msBuildProject)
		{
			// The project file may not define TargetFrameworkVersion at all.
			// Treat undefined values as 0.0 so the update logic
			// can safely override them with the required version.
			var currentTargetFrameworkVersion = msBuildProject
				.GetEvaluatedProperty("TargetFrameworkVersion") ?? "0.0";

			// Example: "v4.7.2" becomes Version 4.7.2, which is below 4.8, so the property is set
			// to "v4.8" (ToString(2)); "v4.8.1" is left unchanged.
			if (new Version(currentTargetFrameworkVersion.TrimStart('v')) < DotNet48)
			{
				msBuildProject.TargetFrameworkVersion = "v" + DotNet48.ToString(2);

				if (msBuildProject.GetUnevaluatedProperty("TargetFrameworkProfile") is null)
					msBuildProject.SetProperty("TargetFrameworkProfile", "");
			}
		}

		private static bool AddMissingRanorexReferences(MSBuildBasedProject msBuildProject)
		{
			var iitemProvider = ((IProjectItemListProvider)msBuildProject);
			var itemsModified = false;
			// Unlike ContainsRef, this lookup is case-sensitive (the default HashSet comparer).
			var existingRanorexAssemblies = new HashSet<string>(AllProjectReferencedAssemblies(msBuildProject).Select(x => x.ShortName).Distinct());

			foreach (var requiredLib in Bootstrapper.GetRequiredRanorexAssemblies().Select(x => x.GetName()))
			{
				// Skipped by name even when the bootstrapper lists it as required.
				if (requiredLib.Name == "Ranorex.Plugin.Test")
					continue;

				if (existingRanorexAssemblies.Contains(requiredLib.Name))
					continue;

				var itemToAdd = CreateAsmRef(requiredLib, msBuildProject);
				iitemProvider.AddProjectItem(itemToAdd);
				itemsModified = true;
			}

			return itemsModified;
		}

		private static ReferenceProjectItem CreateAsmRef(AssemblyName asmName, IProject project)
		{
			var newReferenceItem =
				new ReferenceProjectItem(project)
				{
					TreatIncludeAsLiteral = false,
					Include = asmName.Name,
					CopyLocal = false,
				};

			// CopyLocal is true only for names containing "Ranorex.Core.Resolver", ignoring case;
			// every other reference gets false.
			if (ShouldCopyLocal(asmName.Name))
				newReferenceItem.CopyLocal = true;

			return newReferenceItem;
		}

		private static bool UpdateExistingRanorexReferences(MSBuildBasedProject msBuildProject, Dictionary<string, ReferenceProjectItem> existingRanorexRefs)
		{
			var iitemProvider = ((IProjectItemListProvider)msBuildProject);
			var itemsModified = false;

			foreach (var existingRef in existingRanorexRefs.Values)
			{
				// The expected Include is the bare short name, for example "Ranorex.Core", with no
				// version or culture parts.
				var expectedInclude = existingRef.AssemblyName.ShortName ?? "";
				// update Include, if it does not match expectations, and it is not explicitly set by the user
				if (!string.Equals(existingRef.BuildItem.UnevaluatedInclude, expectedInclude, StringComparison.Ordinal)
					|| existingRef.CopyLocal != ShouldCopyLocal(existingRef.AssemblyName.ShortName))
				{
					// A mismatched reference is rewritten only if the user has not pinned it
					// through SpecificVersion, a Version in Include, or a HintPath, unless its
					// Include refers to RanorexVersion.
					if ((!HasSpecificVersionExplicitlySet(existingRef)
						 && !HasVersionInInclude(existingRef)
						 && !HasHintPathExplicitlySet(existingRef))
						|| existingRef.BuildItem.UnevaluatedInclude.Contains(ranorexVersionPropertyName))
					{
						// The item is taken out through ProjectService and re-added through the
						// provider with its new Include. CopyLocal is only ever switched on here,
						// never off.
						ProjectService.RemoveProjectItem(msBuildProject, existingRef);
						existingRef.TreatIncludeAsLiteral = false;
						existingRef.Include = expectedInclude;
						if (ShouldCopyLocal(existingRef.AssemblyName.ShortName))
							existingRef.CopyLocal = true;
						iitemProvider.AddProjectItem(existingRef);
						itemsModified = true;
					}
				}
			}
			return itemsModified;

			bool HasSpecificVersionExplicitlySet(ReferenceProjectItem item)
				=> item.HasMetadata(ReferenceProjectItem.SpecificVersionTag);

			bool HasHintPathExplicitlySet(ReferenceProjectItem item)
				=> item.HasMetadata(ReferenceProjectItem.HintPathTag);

			bool HasVersionInInclude(ReferenceProjectItem item)
				=> referenceIncludeVersionPartRegex.IsMatch(item.BuildItem.UnevaluatedInclude);
		}

		private static bool RemoveSuperfluousRanorexReferences(MSBuildBasedProject msBuildProject, Dictionary<string, ReferenceProjectItem> existingRanorexRefs)
		{
			var itemsRemoved = false;
			var iprojectItemListProvider = ((IProjectItemListProvider)msBuildProject);

			var requiredRanorexAssemblyNames = new HashSet<string>(Bootstrapper.GetRequiredRanorexAssemblies().Select(r => r.GetName().Name));
			// Only references that are both in the obsolete plugin list and not currently required
			// are removed; required names are always kept.
			var obsoleteAssemblyNames = PluginManager.ObsoletePluginAssemblies;
			var notRequiredObsoleteAssemblyNames = existingRanorexRefs.Keys
				.Where(k => obsoleteAssemblyNames.Contains(k) && !requiredRanorexAssemblyNames.Contains(k));
			foreach (var notRequiredName in notRequiredObsoleteAssemblyNames)
			{
				iprojectItemListProvider.RemoveProjectItem(existingRanorexRefs[notRequiredName]);
				itemsRemoved = true;
			}
			return itemsRemoved;
		}

		/// <summary>
		/// Limited to references with the "global" alias whose short name is one the bootstrapper
		/// names, so aliased references are never touched.
		/// </summary>
		private static IEnumerable<ReferenceProjectItem> GetReferencedRanorexAssemblies(MSBuildBasedProject msBuildProject)
			=> AllProjectReferencedAssemblies(msBuildProject).Where(x =>
				Bootstrapper.GetReferencedRanorexAssemblyNames().Any(a => a == x.ShortName) && x.Aliases == "global");

		private static IEnumerable<ReferenceProjectItem> AllProjectReferencedAssemblies(IProject mSBuildBasedProject) =>
			mSBuildBasedProject.GetItemsOfType(ItemType.Reference).OfType<ReferenceProjectItem>();

		private static bool EnsureRxTargetsImportExists(MSBuildBasedProject project)
		{
			var projectModified = false;

			// If the guarded property was defined more than once, RanorexTargetsPath is dropped.
			// The comparison below then sees it missing and writes it again.
			project.AddOrUpdateGuardedProperty(RanorexEnvironment.GetEnvironmentVariableName(), rxRegistryInstallPath, out var pathWasSetMoreThanOnceInThisFile);
			if (pathWasSetMoreThanOnceInThisFile)
			{
				project.RemoveProperty(ranorexTargetsPathPropertyName);
				projectModified = true;
			}

			// On Windows this yields "$(NAME)\Ranorex.MSBuild.Targets", where NAME is the
			// environment variable name.
			var computedRanorexTargetsPath = Path.Combine("$(" + RanorexEnvironment.GetEnvironmentVariableName() + ")", "Ranorex.MSBuild.Targets");

			if (project.GetUnevaluatedProperty(ranorexTargetsPathPropertyName) != computedRanorexTargetsPath)
			{
				project.SetProperty(ranorexTargetsPathPropertyName, computedRanorexTargetsPath, tryPreserveExistingLocalReferences: false);
				projectModified = true;
			}

			var computedImportLine = "$(RanorexTargetsPath)";

			// Any import that mentions the targets file or the property counts as the Ranorex
			// import. Only the first such import is checked.
			ProjectImportElement existingRanorexImport =
				project.MSBuildProjectFile.Imports
					.FirstOrDefault(i => i.Project.Contains("Ranorex.MSBuild.Targets") || i.Project.Contains("RanorexTargetsPath"));
			if (existingRanorexImport is not null && existingRanorexImport.Project != computedImportLine)
			{
				// the Ranorex import already exists, but it has a wrong path, remove. A new one will be added.
				existingRanorexImport.Parent.RemoveChild(existingRanorexImport);
			}

			// This checks the whole raw XML text, ignoring case. If the string appears anywhere,
			// even outside an import, no import is added.
			if (project.MSBuildProjectFile.RawXml.IndexOf(computedImportLine, StringComparison.OrdinalIgnoreCase) < 0)
			{
				// The Exists condition makes MSBuild skip the import when the targets file is not
				// on disk, rather than fail the build.
				project.AddImport(computedImportLine, "Exists('" + computedImportLine + "')");
				projectModified = true;
			}

			return projectModified;
		}

		private static bool ShouldCopyLocal(string assemblyName)
			=> assemblyName.IndexOf("Ranorex.Core.Resolver", StringComparison.OrdinalIgnoreCase) >= 0;
	}
}
