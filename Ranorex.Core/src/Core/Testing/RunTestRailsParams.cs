using System.Security;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Class holding TestRails Parameters
    /// </summary>
    public class RunTestRailsParams
    {
        /// <summary>
        /// TestRails User Name
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// TestRails Password
        /// </summary>
        public SecureString Password { get; }

        /// <summary>
        /// TestRuns Id 
        /// </summary>
        public string RunId { get; }

        /// <summary>
        /// TestRun Name
        /// </summary>
        public string RunName { get; }

        /// <summary>
        /// Indicates, if Video should be uploaded to TestRails
        /// </summary>
        public bool ShouldUploadVideo { get; }

        /// <summary>
        /// Indicates, if Report should be uploaded to TestRails
        /// </summary>
        public bool ShouldUploadReport { get; }
        
        /// <summary>
        /// Indicates, if Screenshots should be uploaded to TestRails
        /// </summary>
        public bool ShouldUploadScreenshots { get; }

        /// <summary>
        /// Constructor for TestRails Parameters
        /// </summary>
        /// <param name="userName">TestRails User Name</param>
        /// <param name="password">TestRails Password</param>
        /// <param name="runId">Id of TestRun</param>
        /// <param name="runName">Name of TestRun</param>
        /// <param name="shouldUploadVideo">flag indicating, if a recorded video should be uploaded</param>
        /// <param name="shouldUploadReport">flag indicating, if a report should be uploaded</param>
        /// <param name="shouldUploadScreenshots">flag indicating, if tracing images should be uploaded</param>
        public RunTestRailsParams(string userName, string password, string runId, string runName, bool shouldUploadVideo, bool shouldUploadReport, bool shouldUploadScreenshots = false)
        {
            UserName = userName;
            var characterArray = new SecureString();
            if (!string.IsNullOrEmpty(password))
            {
                foreach (var c in password)
                {
                    characterArray.AppendChar(c);
                }
            }
            Password = characterArray;
            RunId = runId;
            RunName = runName;
            ShouldUploadVideo = shouldUploadVideo;
            ShouldUploadReport = shouldUploadReport;
            ShouldUploadScreenshots = shouldUploadScreenshots;
        }
    }
}
