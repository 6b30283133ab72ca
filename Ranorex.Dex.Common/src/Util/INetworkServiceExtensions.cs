/*
 * Builds a display name for the current user from the account's UserPrincipal, then the Windows
 * identity, and finally a fallback based on the host name.
 */
namespace Ranorex.Dex.Common.Util
{
	using Ranorex.Common.Extensions;
	using Ranorex.Common.Network;
	using System;
	using System.DirectoryServices.AccountManagement;
	using System.Linq;
	using System.Security.Principal;
	using Ranorex.Common.Types;

	public static class INetworkServiceExtensions
	{
		public static Name GetUserDisplayName(this INetworkService network)
		{
			return new Name(GetUserNameInternal(network));
		}

		private static string GetUserNameInternal(INetworkService network)
		{
			var defaultName = $"User@{network.HostName}";

			try
			{
				var upn = UserPrincipal.Current;

				if(upn != null)
				{
					return upn.ToString();
				}

				var windowsIdentity = WindowsIdentity.GetCurrent();

				if(windowsIdentity != null)
				{
					return RemoveDomain(windowsIdentity.Name);
				}

				return defaultName;
			}
			catch
			{
				// Any exception in either lookup yields User@ followed by the host name.
				return defaultName;
			}
		}

		private static string RemoveDomain(string userName)
		{
			return userName.Split('\\').Last();
		}
	}
}
