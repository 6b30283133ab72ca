/*
 * Runs the merge tool as a WPF application. On startup it bootstraps services and telemetry, then
 * parses the command line after rewriting legacy double-dash options. It then takes one of three
 * merge paths. C# and VB files go to the code-file merger. Silent mode runs the XML tree merge
 * with no UI and reports any conflict that would need a user as a failure. Otherwise the conflict
 * dialog is shown and its outcome is read from the static ExitCode. Whatever happens,
 * App_Startup's finally block raises graceful exit and shuts the application down with the chosen
 * exit code.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using NLog;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Core;
using Ranorex.Core.CmdLine;
using Ranorex.Core.Telemetry;
using Ranorex.Core.Utils;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Tools.Logic.Merging;
using Ranorex.Tools.Services;
using Ranorex.Tools.Utils.Input;
using Ranorex.Tools.Utils.Services;
using Ranorex.Tools.Views;
using MergerSettings = Ranorex.Tools.Services.MergerSettings;

namespace MagicMerger
{
    /// <summary>
    /// Process exit codes. App_Startup starts from Success, maps XML document errors to
    /// InvalidInput and any other exception to Failure, and uses whatever the chosen merge path
    /// returns otherwise.
    /// </summary>
    internal static class ExitCodes
    {
        public static readonly int Success = 0;
        public static readonly int Failure = 1;
        public static readonly int InvalidInput = 2;
        public static readonly int Aborted = 3;
    }

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Outcome of the dialog path, which ExecuteMergingLogic returns after ShowDialog. It
        /// starts as Aborted, so the process reports an aborted merge unless something sets it
        /// before the dialog closes.
        /// </summary>
        internal static int ExitCode { get; set; } = ExitCodes.Aborted;

        private static AppInput CreateFromCommandLine()
        {
            // Rewrites legacy options into the form the option parser accepts. For example,
            // "--ours a.xml" becomes "-mine:a.xml" and "--destination out.xml" becomes
            // "-output:out.xml". Each pattern consumes the one whitespace character after the flag
            // so the value attaches directly after the colon, while "--force" takes no value and
            // only loses a dash.
            static string TransformLegacyCommandLine(string i)
            {
                i = Regex.Replace(i, @"--theirs\s", "-theirs:");
                i = Regex.Replace(i, @"--ours\s", "-mine:");
                i = Regex.Replace(i, @"--base\s", "-base:");
                i = Regex.Replace(i, @"--destination\s", "-output:");
                i = Regex.Replace(i, @"--force", "-force");
                return i;
            }

            // The factory is initialized with the assembly that defines AppInput before any
            // options are created from the parsed parameters.
            OptionsFactory.Init(typeof(AppInput).Assembly);
            var options = OptionsFactory.CreateOptions<CommandLineOptions>(new CommandLine(TransformLegacyCommandLine(Environment.CommandLine)).Parameters, out var errors);
            // Parse errors are checked before the help flag, so an invalid command line yields an
            // invalid input carrying both the help text and the error list, even when help was
            // requested.
            if (errors.Count > 0)
            {
                return AppInput.Invalid(HelpBuilder.BuildHelp(options), errors);
            }

            if (options.Help)
            {
                return AppInput.HelpNeeded(HelpBuilder.BuildHelp(options));
            }

            return AppInput.FromOptions(options);
        }

        private int ExecuteMergingLogic(AppInput appInput)
        {
            Bootstrapper.SetupRuntime(appInput);
            RxTelemetry.Client.CoreEvents.Track(CoreEvent.MagicMerger);

            // The code-file check comes before silent mode, so a .cs or .vb input never takes the
            // silent or dialog path, even when silent mode is set.
            if (IsCodeFile(appInput.OriginalFileName))
            {
                return MergeCodeFile(appInput);
            }

            if (appInput.SilentMode)
            {
                return RunSilentMerge(appInput);
            }
            ConflictDialog window;

            window = SvcContainer.Locator.GetInstance<ConflictDialog>();
            // The merger settings are configured with a fresh MergerSettings after the dialog is
            // resolved from the container and before it is shown.
            SvcContainer.Locator.GetInstance<IConfiguration<MergerSettings>>().Setup(new MergerSettings());
            window.Title = window.Title + $" - {appInput.OriginalFileName}";
            window.ShowDialog();
            return ExitCode;

        }

        /// <summary>
        /// The extension comparison is case-sensitive, so "Foo.cs" counts as code but "Foo.CS" does
        /// not. A null file name counts as not code.
        /// </summary>
        private bool IsCodeFile(FileName fileName)
        {
            if (fileName == null)
                return false;

            return (fileName.Extension.Value == ".cs")
                || (fileName.Extension.Value == ".vb");
        }

        /// <summary>
        /// Success is returned, after the notice dialog, only when the code-file logic reports that
        /// it handled the file; in any other case the result is Failure.
        /// </summary>
        private int MergeCodeFile(AppInput appInput)
        {
            MergerLogicForCodeFiles logic = new MergerLogicForCodeFiles(SvcContainer.Locator.GetInstance<IFileSystemService>());

            if (logic.MergeFiles(appInput))
            {
                ShowGeneratedCodeMergedDialog();
                return ExitCodes.Success;
            }

            return ExitCodes.Failure;
        }

        private void ShowGeneratedCodeMergedDialog()
        {
            GeneratedCodeMergedDialog dialog = new GeneratedCodeMergedDialog();
            dialog.ShowDialog();
        }

        /// <summary>
        /// The user-resolve callback throws, so any conflict that needs a user decision ends in the
        /// catch block and yields Failure. The conflict-count and file-type callbacks are ignored.
        /// The result is saved only when it carries no merge error.
        /// </summary>
        private int RunSilentMerge(AppInput appInput)
        {
            try
            {
                var mergeLogic = SvcContainer.Locator.GetInstance<IMergerLogic<XmlNode>>();
                var mergeResult = mergeLogic.MergeFiles(
                    appInput,
                    _ => throw new Exception("Non trivial merge issue encountered"),
                    value => { },
                    _ => { });

                if (mergeResult.MergeError.HasValue)
                {
                    return ExitCodes.Failure;
                }

                mergeResult.Save();
                return ExitCodes.Success;
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "Was not able to silently merge file.");
                return ExitCodes.Failure;
            }
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            logger.Info("MergeTool invoked with: " + Environment.CommandLine);
            Environment.SetEnvironmentVariable("TMP", null);
            // Explicit shutdown keeps the application alive when the dialog window closes, so the
            // process only ends through the Shutdown call below, which carries the computed exit
            // code.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            var exitCode = ExitCodes.Success;
            try
            {
                RanorexEnvironment.IsRanorexApplication = true;
                Bootstrapper.Setup();
                RxTelemetry.InitToolTelemetry(Ranorex.Core.Telemetry.LicenseType.NonLicensed);
                var inputArgs = CreateFromCommandLine();
                exitCode = ExecuteMergingLogic(inputArgs);
            }
            catch (Ranorex.Core.FastXml.XmlDocException ex)
            {
                // Failures surfacing as XmlDocException are reported as invalid input rather than
                // as a general failure.
                logger.Error(ex, "Invalid input detected.");
                exitCode = ExitCodes.InvalidInput;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Exception caught.");
                exitCode = ExitCodes.Failure;
            }
            finally
            {
                // The null-conditional call tolerates the locator returning no lifecycle service.
                // Graceful exit is raised before Shutdown, on every path, including after an
                // exception.
                Ranorex.Libs.Services.Locator.GetInstance<ILifecycleService>()?.RaiseGracefulExit();
                logger.Debug("Merge tool exiting.");
                Current.Shutdown(exitCode);
            }
        }
    }
}
