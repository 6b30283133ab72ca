/*
 * Builds the command line that starts a test run with TestRail reporting, both as a loggable
 * masked form and as a plain form. Each property call rebuilds the whole string.
 */
using System.Net;
using System.Security;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Libs.Linq;

namespace Ranorex.Contracts.Integrations
{
    internal sealed class TestRunParameters
    {
        #region fields
        private readonly string username;
        private readonly SecureString password;
        private readonly Opt<string> id;
        private readonly Opt<string> name;
        private readonly string testSuite;
        private readonly bool shouldUploadReport;
        private readonly bool shouldUploadScreenshots;
        #endregion

        #region ctors
        public TestRunParameters(string executableFilePath, string userName, SecureString password, string testSuite,
            Opt<string> id, Opt<string> name, bool shouldUploadReport, bool shouldUploadScreenshots = true)
        {
            // The suite must pass the readability check before any other argument is stored.
            this.testSuite = testSuite.CheckIsReadable(nameof(testSuite));
            ExecutableFilePath = executableFilePath;
            username = userName.CheckNotNull(nameof(userName));
            this.password = password.CheckNotNull(nameof(password));
            this.id = id;
            this.name = name;
            this.shouldUploadReport = shouldUploadReport;
            this.shouldUploadScreenshots = shouldUploadScreenshots;
        }
        #endregion

        #region interface
        public string ExecutableFilePath { get; }

        /// <summary>
        /// The command line with the password replaced by asterisks.
        /// </summary>
        public string MaskedValue => Value(true);

        /// <summary>
        /// The command line containing the plain password.
        /// </summary>
        public string UnmaskedValue => Value(false);
        #endregion

        private string Value(bool masked)
        {
            // NetworkCredential turns the SecureString into a plain string so it can be placed on
            // the command line.
            var secret = new NetworkCredential(string.Empty, password).Password;
            if (masked)
            {
                // Masking keeps the length, so "abc" becomes "***".
                secret = new string('*', secret.Length);
            }

            // Only the file part of the absolute path starts the command line.
            var executable = FilePath.FromString(ExecutableFilePath).ToAbsolute().File;
            // The suite, user and secret are quoted only when needed, and -trvideo is always
            // appended.
            var commandLine = $"{executable} -ts={testSuite.QuoteIfNeeded()} -testrail -truser={username.QuoteIfNeeded()} "
                + "-trpass=" + secret.QuoteIfNeeded() + " -trvideo";

            if (id.HasValue)
            {
                commandLine += " -trrunid=" + id.Value.QuoteIfNeeded();
            }

            if (name.HasValue)
            {
                // The run name is always wrapped in quotes with inner quotes doubled, so My "run"
                // becomes "My ""run""".
                commandLine += " -trrunname=\"" + name.Value.Replace("\"", "\"\"") + "\"";
            }

            if (shouldUploadReport)
            {
                commandLine += " -truploadreport";
            }

            // Screenshot upload is on unless the caller passes false.
            if (shouldUploadScreenshots)
            {
                commandLine += " -truploadscreenshots";
            }

            return commandLine;
        }
    }
}
