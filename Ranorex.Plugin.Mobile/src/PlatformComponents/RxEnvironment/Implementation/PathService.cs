using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation
{
	/// <summary>
	/// Service determining paths to special directories on different mobile platforms.
	/// </summary>
	[CLSCompliant(true)]
	public class PathService: IPathService
	{
		private readonly IList<IPlatformPathService> platformPathServices;

		#region Public interface

		/// <summary>
		/// Initializes new PathService.
		/// </summary>
		/// <param name="platformPathServices">Collection of platform specific path services</param>
		public PathService(IList<IPlatformPathService> platformPathServices)
		{
			if (platformPathServices == null) {
				throw new ArgumentNullException("platformPathServices");
			}
			this.platformPathServices = platformPathServices;
		}

		/// <summary>
		/// Determines a path of a specified directory depending on the platform.
		/// </summary>
		/// <param name="platform">Platform used as a source of the information.</param>
		/// <param name="specialDir">Directory for which path will be determined.</param>
		public string GetSpecialPath(RemotePlatform platform, string specialDir)
		{
			if (specialDir == null) {
				throw new ArgumentNullException("specialDir");
			}
			if (specialDir.Trim().Length <= 0) {
				throw new ArgumentException(MobileResources.ExcEmptyStringNotAllowed, "specialDir");
			}

			IPlatformPathService service = GetServiceThatSupportsSpecialPath(platform, specialDir);
			if (service == null) {
				throw new ArgumentException(string.Format(MobileResources.ExcSpecialDirNotSupported2A, specialDir, ValueConverter.ToFriendlyString(platform)), "specialDir");
			}
			return service.GetSpecialPath(specialDir);
		}

		/// <summary>
		/// Determines a path to a result of specified operation on a source path.
		/// </summary>
		/// <param name="platform">Platform used as a source of the information.</param>
		/// <param name="sourcePath">Source path used in operation.</param>
		/// <param name="operation">Operation on a source path.</param>
		public string GetOperationResultPath(RemotePlatform platform, string sourcePath, string operation)
		{
			IPlatformPathService service = GetServiceThatSupprtsOperation(platform, operation);
			if (service == null) {
				throw new ArgumentException(string.Format(MobileResources.ExcPathOperationNotSupported1A, operation));
			}
			return service.GetOperationResultPath(sourcePath, operation);
		}

		/// <summary>
		/// Finds out out directory and file based on target, source and whether the host is Windows or Unix.
		/// 
		/// <para>If out is unspecified (empty or directory missing) then current directory is used.</para>
		/// <para>If out is specified as a file then file name is taken. Otherwise source file name is used.</para>
		/// </summary>
		/// <param name="targetPath">Specified output path (Can be path to directory, file or current directory('.').</param>
		/// <param name="source">Path to source file.</param>
		/// <param name="outDir">Out directory.</param>
		/// <param name="outFile">Out file name.</param>
		[CLSCompliant(false)]
		public void ResolveOutFile(string targetPath, string source, out string outDir, out string outFile)
		{
			if (targetPath == null) {
				throw new ArgumentNullException("targetPath");
			}
			if (string.IsNullOrEmpty(targetPath.Trim())) {
				throw new ArgumentException("String was empty or whitespaces only.", "targetPath");
			}
			if (source == null) {
				throw new ArgumentNullException("source");
			}
			if (string.IsNullOrEmpty(source.Trim())) {
				throw new ArgumentException("String was empty or whitespaces only.", "source");
			}

			string targetDir = System.IO.Path.GetDirectoryName(targetPath);
			string targetFile = System.IO.Path.GetFileName(targetPath);
			string sourceFile = System.IO.Path.GetFileName(source);
			bool isRooted = System.IO.Path.IsPathRooted(targetPath);
			
			bool isTargetPathAFileName = !(string.IsNullOrEmpty(targetFile) || targetFile == ".");
			outDir = (string.IsNullOrEmpty(targetDir) && isRooted) ? targetPath : targetDir;

			outFile = isTargetPathAFileName ? targetFile : sourceFile;
		}
		#region Private helper methods

		/// <summary>
		/// Gets platform path service that supports special path.
		/// </summary>
		/// <param name="platform">Platform</param>
		/// <param name="toolName">Tool name for which path will be determined.</param>
		/// <returns>Service that supports specified special path. 'null' if none is found.</returns>
		private IPlatformPathService GetServiceThatSupportsSpecialPath(RemotePlatform platform, string toolName) 
		{
			foreach(IPlatformPathService service in platformPathServices) {
				if (service.PlatformSupported(platform) && service.SpecialPathSupported(toolName)) {
					return service;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets platform path service that supports specified operation.
		/// </summary>
		/// <param name="platform">Platform</param>
		/// <param name="operation">Operation</param>
		/// <returns>Service that supports specified path operation. 'null' if none is found.</returns>
		private IPlatformPathService GetServiceThatSupprtsOperation(RemotePlatform platform, string operation)
		{
			foreach(IPlatformPathService service in platformPathServices) {
				if (service.PlatformSupported(platform) && service.OperationSupported(operation)) {
					return service;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets platform path service that supports specified platform.
		/// </summary>
		/// <param name="platform">Platform</param>
		/// <returns>Service that supports specified platform. 'null' if none is found.</returns>
		private IPlatformPathService GetServiceThatSupportsPlatform(RemotePlatform platform)
		{
			foreach(IPlatformPathService service in platformPathServices) {
				if (service.PlatformSupported(platform)) {
					return service;
				}
			}
			return null;
		}
		#endregion

		#endregion
	}
}
