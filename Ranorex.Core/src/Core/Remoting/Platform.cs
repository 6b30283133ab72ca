using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using Ranorex.Libs;

namespace Ranorex.Core.Remoting
{
    /// <summary>
	/// Defines the operating system which the remote device, endpoint has.
	/// </summary>
	[Serializable]
	public class Platform
	{
		private Platform()
		{
			this.OSVersionName = Platform.UnknownVersion.ToString();
			this.OSVersionNumber = Platform.UnknownVersion.ToString();
			this.RxVersion = Platform.UnknownVersion.ToString();
			this.MobilePlatform = RemotePlatform.Unknown;
		}

		/// <summary>Returns the RC platform enum for a platform name <paramref name="platformstring"/>.
		/// </summary>
		/// <param name="platformstring">The platform string.</param>
		/// <returns>a platform enumeration value.</returns>
		public static RemotePlatform FromString(string platformstring)
		{
			try
			{
				return (RemotePlatform)Enum.Parse(typeof(RemotePlatform), platformstring, true);
			}
			catch
			{
				return RemotePlatform.Unknown;
			}
		}

		/// <summary>
		/// The version string of this build.
		/// </summary>
		public static readonly string CompileRxVersion = Ranorex.Libs.RanorexEnvironment.GetRanorexVersionString(3);
		/// <summary>
		/// The version used for unknown platforms.
		/// </summary>
		public static readonly Version UnknownVersion = new Version(0,0,0);
		/// <summary>
		/// Returns an unknown Platform.
		/// </summary>
		public static Platform Unknown { get { return new Platform(); } }

		/// <summary>
		/// The name of the operating system.
		/// </summary>
		public string OSVersionName { get; set; }
		/// <summary>
		/// The version of the operating system.
		/// </summary>
		public string OSVersionNumber { get; set; }
		/// <summary>
		/// The version of Ranorex the platform is using.
		/// </summary>
		public string RxVersion { get; set; }

		/// <summary>
		/// The remote platform.
		/// <seealso cref="RemotePlatform"/>
		/// </summary>
		public RemotePlatform MobilePlatform { get; set; }

		private static readonly int typeHashCode = typeof(Platform).GetHashCode();

		/// <summary>
		/// Returns the default Platform for this machine configuration.
		/// </summary>
		/// <remarks>This method returns a Platform with the platform and all version fields set to unknown values.</remarks>
		/// <returns></returns>
		public static Platform GetDefault() {
			return new Platform();
		}

		/// <summary>
		/// Returns the default platform for the android platform.
		/// </summary>
		/// <returns></returns>
		public static Platform GetAndroidDefault() {
			return new Platform() { MobilePlatform = RemotePlatform.Android };
		}
		/// <summary>
		/// Returns the default platform for the iOS.
		/// </summary>
		/// <returns></returns>
		public static Platform GetIOSDefault() {
			return new Platform() { MobilePlatform = RemotePlatform.Ios };
		}

		/// <summary>
		/// Returns an instance of Platform from a RemotePlatform enum type.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public static Platform FromRemotePlatfrom(RemotePlatform p) {
			switch (p) {
			case RemotePlatform.Android: return GetAndroidDefault();
			case RemotePlatform.Ios: return GetIOSDefault();
			default:
				return GetDefault();
			}
		}

		/// <summary>
		/// Create's a Platform instance from a information hash.
		/// </summary>
		/// <param name="infoProps"></param>
		/// <returns></returns>
		public static Platform Create(Dictionary<string,object> infoProps) {
			var rxVersion = (string)infoProps["RxVersion"];
			var platform = (string)infoProps["RxPlatform"];
			var osName = (string)infoProps["OsVersionName"];
			var osVersion = (string)infoProps["OsVersionNumber"];
			return Platform.Create(platform, rxVersion, osName, osVersion);
		}

		/// <summary>
		/// Create's a Platform instance from given parameters.
		/// </summary>
		/// <param name="platform"></param>
		/// <param name="rxVersion"></param>
		/// <param name="osVersionName"></param>
		/// <param name="osVersionNumber"></param>
		/// <returns></returns>
		public static Platform Create(string platform, string rxVersion, string osVersionName, string osVersionNumber) {
			var p = Platform.GetDefault();
			var platformvalue = FromString(platform);
			if (platformvalue == RemotePlatform.Android) {
				p = Platform.GetAndroidDefault();
			} else if (platformvalue == RemotePlatform.Ios) {
				p = Platform.GetIOSDefault();
			}
			p.OSVersionName = osVersionName;
			p.OSVersionNumber = osVersionNumber;
			p.RxVersion = rxVersion;
			return p;
		}

		/// <inheritdoc/>
		public override bool Equals(object obj) {
			Platform p = obj as Platform;
			if (p == null)
				return false;
			return this.MobilePlatform == p.MobilePlatform;
		}
		/// <inheritdoc/>
		public override int GetHashCode() {
			return typeHashCode;
		}
	}
}
