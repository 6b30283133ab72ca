/*
 * Compiles a record table into a runnable replay executable. Run can force a single repetition and
 * then defers to the base runner. CompileReplayCode picks the output exe and report paths, writes
 * generated repository, recording, user-code and startup sources as temp files, resolves
 * referenced assemblies, copies image resources and the resolver assembly next to the output, then
 * compiles, checks the results and writes an app config. The startup code is a language template
 * whose placeholders are replaced with namespaces, the class name, the log name and the report
 * flag. CompileAndExportRecording runs the same compile as a console exe at a chosen path.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows.Forms;
using Ranorex.Core.Repository;
using System.Collections.Generic;
using NLog;
using Ranorex.Common;
using Ranorex.Common.Extensions;

namespace Ranorex.Core.Recorder
{
    using DateTime = System.DateTime;
    using Path = System.IO.Path;
  /// <summary>
  /// Class ReplayRunner.
  /// </summary>
  public class ReplayRunner : ReplayRunnerBase
  {
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    private readonly RecordTable recordTable;
        
    /// <summary>
    /// Initializes a new instance of the <see cref="ReplayRunner"/> class.
    /// </summary>
    /// <param name="recordTable">The record table.</param>
    public ReplayRunner(RecordTable recordTable)
    {
      // Default target name; CompileReplayCode always replaces it.
      targetFileName_ = "RanorexRecording.exe";
      this.recordTable = recordTable;
      // The record table's language decides the .cs/.vb extension and which startup template is
      // used.
      this.Language = recordTable.UserCodeLanguage;
    }

    /// <summary>
    /// Gets a value indicating whether ignore loop.
    /// </summary>
    /// <value>The ignore loop.</value>
    public bool IgnoreLoop { get; private set; }

    /// <summary>
    /// Gets record table.
    /// </summary>
    protected RecordTable RecordTable => recordTable;

    /// <summary>
    /// Compiles the and export recording.
    /// </summary>
    /// <param name="exportFilename">The export filename.</param>
    public void CompileAndExportRecording(string exportFilename)
    {
      string platform;
      // Passes null indices, no extra sources and the console-exe flag; the resulting platform is
      // discarded.
      CompileReplayCode(null, new string[0], exportFilename, true, out platform);
    }

    /// <summary>
    /// Runs the specified indices.
    /// </summary>
    /// <param name="indices">The indices.</param>
    /// <param name="additionalSourceFilenames">The additional source filenames.</param>
    /// <param name="ignoreLoop">if set to <c>true</c> [ignore loop].</param>
    public override void Run(IList<int> indices, IList<string> additionalSourceFilenames, bool ignoreLoop)
    {
      this.IgnoreLoop = ignoreLoop;
      if (this.IgnoreLoop)
        this.RecordTable.RepeatCount = 1;
      base.Run(indices, additionalSourceFilenames, ignoreLoop);
    }

    internal static bool IsUsefulRecorderReferencedAssembly(string assemblyPath)
    {
        // A reference is kept only if its file name does not start with the integrations prefix
        // (compared case-insensitively) and it is not a system or vendor assembly.
        var isUserCodeSupportAssembly = Path.GetFileName(assemblyPath)
                                            .StartsWith("Ranorex.Integrations.", StringComparison.OrdinalIgnoreCase);
        var systemAssembly =
            Testing.TestModuleActivator.IsSystemOrRanorexAssembly(assemblyPath); // filter many unnecessary duplicates
        return !isUserCodeSupportAssembly && !systemAssembly;
    }

    /// <summary>
    /// Builds the start up code.
    /// </summary>
    /// <param name="startUpTemplate">The start up template.</param>
    /// <param name="rootNamespace">The root namespace.</param>
    /// <param name="runnerNamespace">The runner namespace.</param>
    /// <returns>System.String.</returns>
    protected override string BuildStartUpCode(string startUpTemplate, string rootNamespace, out string runnerNamespace)
    {
      // "Temp" plus the tick count in hex, e.g. 255 gives "TempFF", so the runner namespace
      // changes between builds.
      runnerNamespace = "Temp" + Environment.TickCount.ToString("X");
      var recordingNamespace = recordTable.GeneratedCodeNamespace;
      // A non-blank root namespace is trimmed and prefixed, e.g. "Root" and "Rec" give "Root.Rec";
      // whitespace is ignored. CompileReplayCode passes null.
      if (rootNamespace != null)
      {
        rootNamespace = rootNamespace.Trim();
        if (!String.IsNullOrEmpty(rootNamespace))
          recordingNamespace = rootNamespace + "." + recordingNamespace;
      }

      return ReplaceTemplatePlaceholders(startUpTemplate, runnerNamespace, recordingNamespace,
        recordTable.SafeGeneratedCodeClassName, recordTable.ReplayGenerateReport);
    }

    /// <summary>
    /// Compiles the replay code.
    /// </summary>
    /// <param name="indices">The indices.</param>
    /// <param name="additionalSourceFilenames">The additional source filenames.</param>
    /// <param name="exportFilename">The export filename.</param>
    /// <param name="createConsoleExe">if set to <c>true</c> [create console exe].</param>
    /// <param name="actualPlatform">The actual platform.</param>
    protected override void CompileReplayCode(IList<int> indices, IList<string> additionalSourceFilenames, string exportFilename, bool createConsoleExe, out string actualPlatform)
    {
      string recordingPath = null;

      // Clears errors from any earlier compile before this one starts.
      compilerErrors_ = null;
      var tempPath = Path.GetTempPath();

      if (string.IsNullOrEmpty(recordTable.FileName) == false)
        recordingPath = Path.GetDirectoryName(recordTable.FileName);

      // Three cases: an export path names the exe, and the report file is named after it; a saved
      // recording builds "<name>.Runner.exe" in a binTmp folder next to it, with a timestamped
      // report; an unsaved one builds into the temp directory.
      if (exportFilename != null)
      {
        targetFileName_ = exportFilename; //export path
        targetLogName = Path.GetFileNameWithoutExtension(exportFilename) + "." + Libs.Domain.FileExtensions.ReportExtension;
      }
      else if (string.IsNullOrEmpty(recordTable.FileName) == false)
      {
        var binTmpPath = Path.Combine(recordingPath, "binTmp");
        // Has no effect if the folder already exists.
        Directory.CreateDirectory(binTmpPath);
        targetFileName_ = binTmpPath + Path.DirectorySeparatorChar +
                          Path.GetFileNameWithoutExtension(recordTable.FileName) + ".Runner.exe";
        targetLogName = Path.Combine(binTmpPath, Testing.ReportSettings.Defaults.ReportDirectoryNameNew,
          Path.GetFileNameWithoutExtension(recordTable.FileName) + Libs.StringTools2.GetFileTimeStampSuffix(DateTime.Now) + "." + Libs.Domain.FileExtensions.ReportExtension);
      }
      else
      {
        targetFileName_ = Path.Combine(tempPath, "RanorexRecording.exe");
        targetLogName = Path.Combine(tempPath, Testing.ReportSettings.Defaults.ReportDirectoryNameNew,
          "RanorexReport" + Libs.StringTools2.GetFileTimeStampSuffix(DateTime.Now) + "." + Libs.Domain.FileExtensions.ReportExtension);
      }

            var sourceFiles = new List<string>();

            string ext = Language == CodeGenLanguage.CSharp ? ".cs" : ".vb";

            // generate startup code
            var startupCodeFile = Path.Combine(tempPath, "Recording_Startup_Generated.tmp" + ext);
      // generate recording code
      var elementCodeFile = Path.Combine(tempPath, "Repository_Generated.tmp" + ext);
      // Fixed names in the temp directory, so each compile overwrites the previous files.
      var recordingCodeFile = Path.Combine(tempPath, "Recording_Generated.tmp" + ext);

      var userCodeFile = recordTable.UserCodeFilename;

      // make path absolute
      if (recordTable.UserCodeFilename != null && recordingPath != null)
      {
        if (!Path.IsPathRooted(userCodeFile))
        {
          userCodeFile = Path.Combine(recordingPath, recordTable.UserCodeFilename);
        }

        if (!File.Exists(userCodeFile))
        {
          MessageBox.Show(
            "Could not find file '" + userCodeFile +
            "'. User Code actions might not be replayed correctly.",
            "Recording User Code file not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          userCodeFile = null;
        }
      }

      if (userCodeFile == null)
      {
        // Generated with an empty namespace as a stand-alone user-code class.
        string genUserCode = recordTable.CreateUserCodeWithClass(Language, "");
        userCodeFile = Path.Combine(tempPath, "Recording_UserCode_Generated.tmp" + ext);
        StringTools.WriteUtf8String(userCodeFile, genUserCode);
                
      }

      // write in binTmp folder as it is the actual location of the recording exe
      var targetFileDirectory = Path.GetDirectoryName(targetFileName_);
      // Must be set before the repository code is generated, so image resources are referenced
      // relative to the folder where the exe runs.
      recordTable.Repository.ImageResourceBaseDirectory = targetFileDirectory;

      var elementsCode = recordTable.Repository.CreateCodeWithClass(Language, true, true, "");
      var recordingCode = recordTable.CreateCodeWithClass(Language, indices, true, "");

      StringTools.WriteUtf8String(elementCodeFile, elementsCode); //create temp repository
      StringTools.WriteUtf8String(recordingCodeFile, recordingCode); // create the recording

      sourceFiles.Add(elementCodeFile);
      sourceFiles.Add(recordingCodeFile);
      sourceFiles.Add(userCodeFile);
            
      // Additional sources that do not exist are skipped silently; the export path passes an empty
      // array.
      foreach (var additionalSourceFile in additionalSourceFilenames)
      {
        if (File.Exists(additionalSourceFile))
          sourceFiles.Add(additionalSourceFile);
      }

      string startUpTemplate;
      // Only C# and VB.NET are accepted; any other language throws before anything is compiled.
      if (Language == CodeGenLanguage.CSharp)
      {
        startUpTemplate = GetCSStartupCodeTemplate();
      }
      else if(Language == CodeGenLanguage.VBNet)
      {
        startUpTemplate = GetVBStartupCodeTemplate();
      }
      else throw new RanorexException("Replay language '" + Language.ToString() +
                                     "' is not supported for recorder replay.");

      var startupCode = BuildStartUpCode(startUpTemplate, null, out string runnerNamespace);

      var parameters = new CompilerParameters();

      // The entry class is runnerNamespace.RecordingRunner, matching the namespace written into
      // the startup code.
      SetDefaultCompileParameters(
        parameters,
        runnerNamespace + ".RecordingRunner",
        createConsoleExe,
        true,
        out actualPlatform);

      // Add references.
      AddReferencedAssemblies(parameters, this.recordTable.ReferencedAssemblies);
      // The rooted paths are read after references are added, so the startup code can list them
      // for assembly lookup.
      var rootedReferencedAssemblies = GetRootedReferencedAssemblies(parameters);
      
      // Also add referenced assemblies to startup code (for VB or user assembly lookup
      // code etc.).
      startupCode = AddReferencedAssembliesToStartUpCode(startupCode, rootedReferencedAssemblies);

      foreach (var referencedAssembly in recordTable.ReferencedAssemblies)
      {
        // Uses the reference as written; for a bare file name the directory part is empty, so the
        // images folder is looked up relative to the working directory. Copies overwrite existing
        // files.
        var imagesDirectory = Path.Combine(Path.GetDirectoryName(referencedAssembly), ElementRepository.RepositoryImagesFolderName);
        if (Directory.Exists(imagesDirectory))
        {
          foreach (var imageFile in Libs.FileSystem.EvaluatePath("*." + Libs.Domain.FileExtensions.ImageResourceExtension, imagesDirectory))
          {
            File.Copy(imageFile, Path.Combine(targetFileDirectory, Path.GetFileName(imageFile)), true);
          }
        }
      }

      CopyAssemblyResolverToOutputDir(targetFileDirectory.ToAbsoluteDirPath());

      // Written last, after the reference list has been inserted into the startup code.
      StringTools.WriteUtf8String(startupCodeFile, startupCode);
      sourceFiles.Add(startupCodeFile);

      var results = CompileAssembly(parameters, sourceFiles.ToArray(), true);

      // The app config is generated only after CheckCompilerResults returns.
      CheckCompilerResults(results);
      StringTools.GenerateAppConfigFile(targetFileName_);
    }


    /// <summary>
    /// Applies the same reference filter and path resolution when the base class fills compiler
    /// parameters.
    /// </summary>
    protected override void AddReferencesToParameter(CompilerParameters parameters)
    {
      AddReferencedAssemblies(parameters, this.recordTable.ReferencedAssemblies);
    }

    private static void CopyAssemblyResolverToOutputDir(Common.Types.AbsoluteDirPath outputDir)
    {
        var rex_assembly_resolver = new Common.Types.FileName((Common.Types.CIString)"Ranorex.Core.Resolver",
            Common.Types.FileExtension.Assemblies);
        // The resolver is taken from the bin path after it is mapped to the framework tree, and an
        // existing copy in the output folder is overwritten.
        var rex_assembly_resolver_path = (RedirectBinDirToFrameworkTree(Libs.RanorexEnvironment.GetRanorexBinPath()) // map to user scripting bin folder.
            .ToAbsoluteDirPath() / rex_assembly_resolver);
        BaseServices.FileSystem.File.Copy(rex_assembly_resolver_path, outputDir / rex_assembly_resolver, true);
    }

    void AddReferencedAssemblies(CompilerParameters parameters, IList<string> referencedAssemblies)
    {
      // Relative paths are combined with the recording's folder. If that throws, for example when
      // the table has no file name, a warning is logged and the original relative path is checked
      // against the working directory.
      foreach (string referencedAssemblyPath in referencedAssemblies)
      {
          var referencedAssemblyFullPath = referencedAssemblyPath;

          if (parameters.ReferencedAssemblies.Contains(referencedAssemblyFullPath) == false &&
            IsUsefulRecorderReferencedAssembly(referencedAssemblyFullPath))
        {
          if (!Path.IsPathRooted(referencedAssemblyFullPath))
          {
            try
            {
              referencedAssemblyFullPath =
                Path.Combine(Path.GetDirectoryName(recordTable.FileName), referencedAssemblyFullPath);
            }
            catch
            {
              logger.Warn("Could not resolve relative assembly reference '" + referencedAssemblyFullPath + "'.");
            }
            // An unresolved reference is logged and skipped instead of failing the compile.
            if (!File.Exists(referencedAssemblyFullPath))
            {
              logger.Warn("Skipping unresolvable assembly reference '" + referencedAssemblyPath +
                                "' for recording compile.");
              continue;
            }
          }
          parameters.ReferencedAssemblies.Add(referencedAssemblyFullPath);
        }
      }
    }

        private string ReplaceTemplatePlaceholders(string startUpTemplate, string runnerNamespace, string moduleNamespace, string className, bool generateReport)
        {
            // The log name and the report flag are turned into string and boolean literals of the
            // target language, so their quoting fits C# or VB.
            return startUpTemplate.Replace("@@RECORDING_NAMESPACE@@", moduleNamespace)
                .Replace("@@NAMESPACE@@", runnerNamespace)
                .Replace("@@CLASSNAME@@", className)
                .Replace("@@LOGNAME@@", StringTools.MakeStringLiteral(LogFileName, Language))
                .Replace("@@GENERATEREPLAYREPORT@@", StringTools.MakeBoolLiteral(generateReport, Language));
        }
    }
}
