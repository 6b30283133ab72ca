namespace Ranorex.Core.Remoting
{
	/// <summary>
	/// CodeDirectoryVersion
	/// </summary>
	public enum CodeDirectoryVersion
	{
		/// <summary>
		/// NO_CHANGE
		/// </summary>
		NO_CHANGE = 0,

		/// <summary>
		/// CS_SUPPORTSSCATTER
		/// The parameter defines if the code defines which page hashes should be excluded or included
		/// </summary>
		CS_SUPPORTSSCATTER = 131328,

		/// <summary>
		/// CS_SUPPORTSTEAMID
		/// Determines if the TeamID is defined and included
		/// </summary>
		CS_SUPPORTSTEAMID = 131584,

		/// <summary>
		/// CS_SUPPORTSCODELIMIT64
		/// Determines if the process is enforcing a 64bit memory addressing
		/// </summary>
		CS_SUPPORTSCODELIMIT64 = 131840,

		/// <summary>
		/// CS_SUPPORTSEXECSEG
		/// Determines if execution segments and their related flags are set
		/// Related execution segment flag attributes: CS_EXECSEG_MAIN_BINARY, CS_EXECSEG_ALLOW_UNSIGNED,
		/// CS_EXECSEG_DEBUGGER, CS_EXECSEG_JIT, CS_EXECSEG_SKIP_LV, CS_EXECSEG_CAN_LOAD_CDHASH, CS_EXECSEG_CAN_EXEC_CDHASH
		/// </summary>
		CS_SUPPORTSEXECSEG = 132096,

		/// <summary>
		/// CS_SUPPORTSRUNTIME
		/// Determine if the Runtime is defined and included
		/// </summary>
		CS_SUPPORTSRUNTIME = 132352,

		/// <summary>
		/// CS_SUPPORTSLINKAGE
		/// Determines if the LinkageHash is defined and included
		/// </summary>
		CS_SUPPORTSLINKAGE = 132608

    }
}
