/*
 * Reads a bundle's Info.plist into a dictionary and exposes the bundle identifier, executable
 * name, minimum OS version and device families. Callers can also change keys in place before the
 * dictionary is written back. The Create overloads turn a package entry or raw bytes into a
 * stream, construct the object and call LoadAndParse, after which Parse fills the properties.
 * Parse requires CFBundleIdentifier and gives every other key a fallback. UpdateBundleUrlTypes,
 * SetValue and SetExistsOnSupsend all modify infoPlistDict directly.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PlistCS;
using System.Collections;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    #region --- class InfoPList ---
    internal sealed class InfoPList : PListBase
	{
		internal const string Name = "Info.plist";

		private const string cfBundleIdentifierKey = "CFBundleIdentifier";
		private const string cfBundleExecuteableKey = "CFBundleExecutable";
		private const string cfMinimumOsVersionKey = "MinimumOSVersion";
		private const string cfBundleUrlTypesKey = "CFBundleURLTypes";
		private const string cfBundleTypeRoleKey = "CFBundleTypeRole";
		private const string cfBundleURLNameKey = "CFBundleURLName";
		private const string cfBundleURLSchemesKey = "CFBundleURLSchemes";
		private const string uiDeviceFamilyKey = "UIDeviceFamily";
		private const string UIExitOnSupsend = "UIApplicationExitsOnSuspend";

		private static readonly string postKeyNotFoundText = " in 'Info.plist' file not found.";

		/// <summary>
		/// Executable name used when CFBundleExecutable is absent; the entry overload passes the
		/// directory that holds Info.plist.
		/// </summary>
		private readonly string bundleExeFallBackName;
		private readonly IList<UiDeviceFamily> uiDeviceFamilies = new List<UiDeviceFamily>();
		/// <summary>
		/// Stays at 0.0 when MinimumOSVersion is absent.
		/// </summary>
		private System.Version minimumOsVersion = new System.Version();
	
	    private InfoPList(Stream stream, string bundleExeFallBackName) : base(stream)
		{
			this.bundleExeFallBackName = bundleExeFallBackName;
		}

		internal static InfoPList Create(IIpaPackageEntry infoPListEntry)
		{
            return Create(infoPListEntry.GetData(), IpaPackageEntry.GetDirectoryName(infoPListEntry));
		}

        internal static InfoPList Create(byte[] data, string bundleExeFallBackName)
		{
			using (MemoryStream plistStream = IosUtil.CreateReadonlyExposableMemoryStream(data))
			{
            	return Create(plistStream, bundleExeFallBackName);
			}
		}

		internal System.Version MinimumOsVersion
		{
			get { return minimumOsVersion; }
		}

		internal string BundleIdentifier { get; private set; }

		internal string BundleExeName { get; private set; }

		/// <summary>
		/// Each call wraps the live list in a new read-only view rather than copying it.
		/// </summary>
		internal ReadOnlyCollection<UiDeviceFamily> UiDeviceFamilies
		{
			get
			{
				return new ReadOnlyCollection<UiDeviceFamily>(uiDeviceFamilies);
			}
		}

		public void SetValue(string optionName, object optionValue)
		{
			infoPlistDict[optionName] = optionValue;
		}

		/// <summary>
		/// The given flag is stored as-is under UIApplicationExitsOnSuspend.
		/// </summary>
		public void SetExistsOnSupsend(bool runsInBackground)
		{
			infoPlistDict[UIExitOnSupsend] = runsInBackground;
		}

		#region -- interface InfoPListCreate --
		private static InfoPList Create(Stream stream, string bundleExeFallBackName)
		{
			var plist = new InfoPList(stream, bundleExeFallBackName);
	        plist.LoadAndParse();
			return plist;
		}

		#region - interface InfoPListModify-
		/// <summary>
		/// Ensures CFBundleURLTypes contains a URL type named "ranorex." plus the bundle
		/// identifier, whose schemes include that same name; for bundle identifier my.app, both
		/// become "ranorex.my.app". Running it twice still leaves one such type and one such
		/// scheme. Any failure, including a cast on an existing value of another type, is rethrown
		/// as RanorexException carrying only the original message.
		/// </summary>
		internal void UpdateBundleUrlTypes()
		{
			Dictionary<string, object> ownUrlType = null;
			try
			{
                if(!infoPlistDict.ContainsKey(cfBundleUrlTypesKey))
			    {
			         infoPlistDict[cfBundleUrlTypesKey] = new List<object>();
			    }

			    // get all urltypes for current entry
			    var allOwnUrlTypes = (List<object>)infoPlistDict[cfBundleUrlTypesKey];
				// look for own urltype
				foreach(Dictionary<string, object> urlType in allOwnUrlTypes)
				{
					// Matches on any value in the dictionary, not only CFBundleURLName; if several
					// types match, the last one is used.
					if(urlType.ContainsValue(GetRanorexUrlName()))
					{
						ownUrlType = urlType;
					}
				}
				// if no own urltype exists, create new one
				if(ownUrlType == null)
				{
					ownUrlType = new Dictionary<string, object>();
					allOwnUrlTypes.Add(ownUrlType);
				}

				// Role and name are overwritten even when the type already existed.
				ownUrlType[cfBundleTypeRoleKey] = "Editor";
				ownUrlType[cfBundleURLNameKey] = GetRanorexUrlName();
				if(!ownUrlType.ContainsKey(cfBundleURLSchemesKey))
				{
					ownUrlType[cfBundleURLSchemesKey] = new List<object>();
				}
				var allOwnUrlSchemes = (List<object>)ownUrlType[cfBundleURLSchemesKey];
				var ownUrlScheme = GetRanorexUrlName();
				if(!allOwnUrlSchemes.Contains(ownUrlScheme))
				{
					allOwnUrlSchemes.Add(ownUrlScheme);
				}
				infoPlistDict[cfBundleUrlTypesKey] = allOwnUrlTypes;
			}
			catch(Exception e)
			{
				throw new RanorexException(
					"Could not add ranorex bundle url type block to info plist with bundle exe'" +
					BundleExeName +
					"'. " +
					e.Message);
			}
		}
		#endregion - interface InfoPListModify -

		protected override void Parse()
		{
		    // Without a bundle identifier, parsing stops with KeyNotFoundException before any
		    // other property is set.
		    if (!infoPlistDict.ContainsKey(cfBundleIdentifierKey))
		    {
                throw new System.Collections.Generic.KeyNotFoundException(cfBundleIdentifierKey + postKeyNotFoundText);
            }
            BundleIdentifier = (string) infoPlistDict[cfBundleIdentifierKey];

            if (infoPlistDict.ContainsKey(cfBundleExecuteableKey))
            {
                BundleExeName = (string) infoPlistDict[cfBundleExecuteableKey];
            }
            else
            {
                BundleExeName = bundleExeFallBackName;
            }

            if (infoPlistDict.ContainsKey(cfMinimumOsVersionKey))
		    {
		        var minOsVersionString = (string) infoPlistDict[cfMinimumOsVersionKey];
		        // System.Version needs at least a major and a minor part, so "9" becomes "9.0",
		        // while "12.1" is left unchanged.
		        if (!minOsVersionString.Contains("."))
		        {
		            minOsVersionString += ".0";
		        }
                minimumOsVersion = new Version(minOsVersionString);
		    }

		    if(infoPlistDict.ContainsKey(uiDeviceFamilyKey))
		    {
		        AddDeviceFamilyInformation(infoPlistDict);
            }
		}

        /// <summary>
        /// UIDeviceFamily may be a single number, given as an int or a numeric string (for example
        /// 1 or "1"), or a list of them. A value that is neither a number nor a list fails the
        /// IList cast.
        /// </summary>
        private void AddDeviceFamilyInformation(Dictionary<string, object> infoPlist)
        {
            object deviceFamiliesEntry = infoPlist[uiDeviceFamilyKey];
            // try to parse as single value
            var deviceFamiliyId = GetDeviceFamilyId(deviceFamiliesEntry);
            if(deviceFamiliyId != null)
            {
                // then we already have our info
                AddDeviceFamily((UiDeviceFamily)deviceFamiliyId.Value);
                return;
            }
            var deviceFamilies = (IList<object>) infoPlistDict[uiDeviceFamilyKey];
            AddDeviceFamilyInformation(deviceFamilies);
        }

        private void AddDeviceFamilyInformation(IList<object> deviceFamilies)
        {
            foreach(object deviceFamilyEntry in deviceFamilies)
            {
                int? deviceFamiliyId = GetDeviceFamilyId(deviceFamilyEntry);
                // The loop stops at the first entry that is not a number; families read before it
                // stay in the list.
                if(deviceFamiliyId == null)
                {
                    //something unexpected
                    return;
                }

                AddDeviceFamily((UiDeviceFamily)deviceFamiliyId.Value);
            }
        }

        private void AddDeviceFamily(UiDeviceFamily id)
        {
            uiDeviceFamilies.Add(id);
        }

        /// <summary>
        /// Returns null for strings that do not parse as Int32 and for any type other than string
        /// or int.
        /// </summary>
        private int? GetDeviceFamilyId(object entry)
        {
            int? deviceFamiliyId = null;
            string entryString = entry as string;
            if(entryString != null)
            {
                int outValue;
                if(Int32.TryParse(entryString, out outValue))
                {
                    deviceFamiliyId = outValue;
                }
            }
            else if(entry is int)
            {
                deviceFamiliyId = (int) entry;
            }
            return deviceFamiliyId;
        }

        /// <summary>
        /// The same string also serves as the URL scheme in UpdateBundleUrlTypes.
        /// </summary>
        private string GetRanorexUrlName()
		{
			return "ranorex." + BundleIdentifier;
		}
		#endregion
    }
	#endregion
}
