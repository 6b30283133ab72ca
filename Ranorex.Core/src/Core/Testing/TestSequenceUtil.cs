/*
 * Reads and writes test sequence files, which hold a JSON array of string dictionaries, each
 * mapped to or from TestSuiteRunParameters. It also works out where a sequence file lives: named
 * after the project's or assembly's name, in the project directory or next to the assembly, with a
 * file named "TestSequence" as the legacy fallback used when the newer one is absent. The file
 * system and IDE services are fetched from the service locator on each access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Ranorex.Common;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.IO;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.LightInject;
using Ranorex.Common.Extensions;

namespace Ranorex.Core.Testing
{
    using Path = System.IO.Path;
	internal static class TestSequenceUtil
	{
		private static IIdeService IdeService
			=> Ranorex.Libs.Services.Locator.GetInstance<IIdeService>();

		private static IFileSystemService io
			=> Ranorex.Libs.Services.Locator.GetInstance<IFileSystemService>();

		internal static IEnumerable<TestSuiteRunParameters> ReadFrom(String filePath)
		{
			try
			{
				// Deserialization runs inside the try, so a missing file or bad JSON is reported
				// to the IDE and gives an empty sequence; the projection to TestSuiteRunParameters
				// is deferred until the result is enumerated.
				return JsonConvert.DeserializeObject<List<Dictionary<String, String>>>(
						io.File.ReadAllText(FilePath.FromString(filePath).ToAbsolute()))
					.Select(parameters => new TestSuiteRunParameters(parameters));
			}
			catch (Exception e)
			{
				IdeService.HandleError(e.Message, CoreResources.FailedToLoadRxseq);
				return Enumerable.Empty<TestSuiteRunParameters>();
			}
		}

		internal static void WriteTo(IEnumerable<TestSuiteRunParameters> testSuiteRunParameters,
			String filePath)
		{
			using (StreamWriter outputFile = io.File.CreateText(FilePath.FromString(filePath).ToAbsolute()))
			{
				var serializer = new JsonSerializer { Formatting = Formatting.Indented };
				// Only each item's Parameters dictionary is written, as indented JSON.
				serializer.Serialize(outputFile, 
					testSuiteRunParameters.Select(p => p.Parameters));
			}
			// The IDE is notified after the writer is disposed, when the file content is complete.
			IdeService.NotifyFileSaved(FilePath.FromString(filePath).ToAbsolute());
		}

		internal static AbsoluteFilePath GetFile(ProjectData p)
			=> p.Directory / GetFileName((string)p.AssemblyName);

		/// <summary>
		/// Checks beside the assembly of the given type, first for a file named after that
		/// assembly, then for the legacy "TestSequence" file; returns None if neither exists.
		/// </summary>
		internal static Opt<string> GetExistingFile(Type containerType)
		{
			var file = GetFile(containerType);
			// return the new file if it exists
			if (io.File.Exists(file))
				return file.Value.ToOpt();

			// else check existence of legacy file
			file = GetLegacyFile(containerType);

			return io.File.Exists(file)
				? file.Value.ToOpt()
				: Opt<string>.None;
		}

		// use new file if it exists otherwise legacy file
		internal static Opt<AbsoluteFilePath> GetFile(
			ProjectData project,
			Func<AbsoluteFilePath, Opt<AbsoluteFilePath>> findInProject
		)
			=> findInProject(GetFile(project))
				.OrElse(() => findInProject(GetLegacyFile(project)));

		/// <summary>
		/// True if the finder accepts either the current or the legacy path, both passed as plain
		/// strings.
		/// </summary>
		internal static bool HasTestSequence(this ProjectData project, Func<string, bool> findInProject)
			=> findInProject(GetFile(project).Value)
			|| findInProject(GetLegacyFile(project).Value);

		private static AbsoluteFilePath GetLegacyFile(ProjectData p)
			=> p.Directory / GetFileName("TestSequence");

		private static AbsoluteFilePath GetLegacyFile(Type containerType)
			=> GetAssemblyDir(containerType.Assembly) / GetFileName("TestSequence");

		private static AbsoluteFilePath GetFile(Type containerType)
		{
			var asm = containerType.Assembly;
			return GetAssemblyDir(asm) / GetFileName(asm.GetName().Name);
		}

		private static FileName GetFileName(string n)
			=> new FileName((CIString)n, FileExtensions.TestSequence);

		private static AbsoluteDirPath GetAssemblyDir(System.Reflection.Assembly asm)
			=> AbsoluteDirPath.FromString(Path.GetDirectoryName(asm.Location));
	}

	/// <summary>
	/// Holds a project's name and assembly name as case-insensitive strings and its directory, made
	/// absolute when constructed.
	/// </summary>
	internal sealed class ProjectData
	{
		public CIString Name { get; }
		public CIString AssemblyName { get; }

		public AbsoluteDirPath Directory { get; }

		public ProjectData(string name, string dir, string assemblyName)
		{
			Name = new CIString(name);
			AssemblyName = new CIString(assemblyName);
			Directory = DirPath.FromString(dir).ToAbsolute();
		}
	}
}
