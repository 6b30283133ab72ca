using System;
using System.Runtime.InteropServices;

namespace Ranorex.Addins
{
	/// <summary>
	/// Wrapper class for SCC API support.
	/// See SCC_API Documentation for details about the interface.
	/// </summary>
	public class SCCAPI
	{
		// Delegate types for the provider functions resolved via GetProcAddress.
		public delegate int SccAdd([In] IntPtr ppContext,
		                           [In] IntPtr hWnd,
		                           [In] int filesCount,
		                           [In] string[] fileNames,
		                           [In] string comment,
		                           [In] SCCFileType[] lpOptions,
		                           [In] IntPtr pluginOptions);
		
		public delegate int SccAddFromScc([In] IntPtr ppContext,
		                                  [In] IntPtr hWnd,
		                                  [In, Out] ref int filesCount,
		                                  [In, Out] IntPtr fileNames);
		
		public delegate int SccBeginBatch();
		
		public delegate int SccCheckin([In] IntPtr ppContext,
		                               [In] IntPtr hWnd,
		                               [In] int filesCount,
		                               [In] string[] fileNames,
		                               [In] string comment,
		                               [In] int options,
		                               [In] int pvOptions);
		
		public delegate int SccCheckout([In] IntPtr ppContext,
		                                [In] IntPtr hWnd,
		                                [In] int filesCount,
		                                [In] string[] fileNames,
		                                [In] string comment,
		                                [In] int options,
		                                [In] int pvOptions);
		
		public delegate int SccCloseProject([In] IntPtr ppContext);
		
		public delegate int SccDiff([In] IntPtr pContext,
		                            [In] IntPtr hWnd,
		                            [In] string lpFileName,
		                            [In] int options,
		                            [In] IntPtr pluginOptions);
		
		public delegate int SccEndBatch();
		
		public delegate int SccEnumChangedFiles([In] IntPtr pContext,
		                                        [In] IntPtr hWnd,
		                                        [In] int fileCount,
		                                        [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPStr)] string[] fileNames,
		                                        [In, Out] int[] status);
		
		public delegate int SccGet([In] IntPtr pContext,
		                           [In] IntPtr hWnd,
		                           [In] int filesCount,
		                           [In] string[] fileNames,
		                           [In] int options,
		                           [In] IntPtr pluginOptions);
		
		public delegate int SccGetCommandOptions([In] IntPtr pContext,
		                                         [In] IntPtr hWnd,
		                                         [In] SCCCOMMAND iCommand,
		                                         [In] IntPtr ppvOptions);
		
		public delegate int SccGetExtendedCapabilities([In] IntPtr pContext,
		                                               [In] uint capabilites,
		                                               out bool supported);
		
		public delegate int SccGetProjPath([In] IntPtr pContext,
		                                   [In] IntPtr hWnd,
		                                   [In, Out, MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpUser,
		                                   [In, Out, MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpProjName,
		                                   [In, Out, MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpLocalPath,
		                                   [In, Out, MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpAuxPath,
		                                   [In] bool allowChangePath,
		                                   [In, Out] ref bool lpNew);
		
		public delegate int SccGetVersion();
		
		public delegate int SccHistory([In] IntPtr pContext,
		                               [In] IntPtr hWnd,
		                               [In] int fileCount,
		                               [In] string[] fileNames,
		                               [In] int options,
		                               [In] IntPtr pluginOptions);
		
		public delegate int SccInitialize([In] ref IntPtr ppContext,
		                                  [In] IntPtr hWnd,
		                                  [In] string lpCallerName,
		                                  [In, Out, MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpSccName,
		                                  out uint lpSccCaps,
		                                  [In, Out, MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpAux,
		                                  out int CheckoutCommentLen,
		                                  out int CommentLen);
		
		public delegate int SccOpenProject([In] IntPtr ppContext,
		                                   [In] IntPtr hWnd,
		                                   [In, Out, MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpUser,
		                                   [In] string lpProjName,
		                                   [In] string lpLocalProjPath,
		                                   [In, Out, MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder auxPath,
		                                   [In] string lpComment,
		                                   [In] IntPtr lpTextOutProc,
		                                   [In] int dwFlags);
		
		public delegate int SccPopulateList([In] IntPtr pContext,
		                                    [In] SCCCOMMAND command,
		                                    [In] int fileCount,
		                                    [In] string[] fileNames,
		                                    [In] IntPtr callback,
		                                    [In] IntPtr callerData,
		                                    [In, Out] SccStatus[] states,
		                                    [In] int options);
		
		public delegate int SccProperties([In] IntPtr pContext,
		                                  [In] IntPtr hWnd,
		                                  [In] string fileNames);
		
		public delegate int SccQueryChanges([In] IntPtr pContext,
		                                    [In] int fileCount,
		                                    [In] string[] fileNames,
		                                    [In] IntPtr callBack,
		                                    [In] IntPtr callerData);
		
		public delegate int SccQueryInfo([In] IntPtr pContext,
		                                 [In] int fileCount,
		                                 [In] string[] fileNames,
		                                 [In, Out] SccStatus[] status);
		
		public delegate int SccRemove([In] IntPtr pContext,
		                              [In] IntPtr hWnd,
		                              [In] int fileCount,
		                              [In] string[] fileNames,
		                              [In] string comment,
		                              [In] int options,
		                              [In] IntPtr pluginOptions);
		
		public delegate int SccRename([In] IntPtr pContext,
		                              [In] IntPtr hWindow,
		                              [In] string fileName,
		                              [In] string newFileName);
		
		public delegate int SccRunScc([In] IntPtr pContext,
		                              [In] IntPtr hWnd,
		                              [In] int fileCount,
		                              [In] string[] fileNames);
		
		public delegate int SccSetOption([In] IntPtr pContext,
		                                 [In] uint option,
		                                 [In] uint optionValue);
		
		public delegate int SccUncheckout([In] IntPtr pContext,
		                                  [In] IntPtr hWnd,
		                                  [In] int filesCount,
		                                  [In] string[] fileNames,
		                                  [In] int options,
		                                  [In] IntPtr pluginOptions);
		
		public delegate int SccUninitialize([In] IntPtr ppContext);
		
		public delegate int OpenProjectCallbackDelegate(byte[] message,
		                                                int messageType);


		internal const string SCC_PROJECTNAME_KEY  = "SCC_Project_Name";
		internal const string SCC_PROJECTAUX_KEY   = "SCC_Aux_Path";
		internal const string SCC_STATUS_FILE      = "MSSCCPRJ.SCC";
		
		#region Win32 Flags based extraction
		
		internal const int SCC_GET_ALL             = 0x00000001;
		internal const int SCC_GET_RECURSIVE       = 0x00000002;
		
		internal const int SCC_DIFF_IGNORECASE     = 0x00000002; // ignore case
		internal const int SCC_DIFF_IGNORESPACE    = 0x00000004; // ignore whitespace
		internal const int SCC_DIFF_QD_CONTENTS    = 0x00000010; // quick-diff compares contents
		internal const int SCC_DIFF_QD_CHECKSUM    = 0x00000020; // quick-diff compares checksums
		internal const int SCC_DIFF_QD_TIME        = 0x00000040; // quick-diff compares time stamps
		internal const int SCC_DIFF_QUICK_DIFF     = 0x00000070; // combine all quick-diff flags
		
		#endregion
		
		#region Defined Flags
		
		internal const int SCC_OP_DEFAULT          = 0x00000000; // perform default command
		internal const int SCC_OP_CREATEIFNEW      = 0x00000001; // create project file if not already there
		internal const int SCC_OP_SILENTOPEN       = 0x00000002;
		
		#endregion
		
		#region Error Codes
		
		internal const int SCC_OK                        =  0;
		// Fatal error codes
		internal const int SCC_E_INITIALIZEFAILED        = -1; // project initialization failed
		internal const int SCC_E_UNKNOWNPROJECT          = -2; // unknown project name specified
		internal const int SCC_E_COULDNOTCREATEPROJECT   = -3; // could not create a new metaproject file
		internal const int SCC_E_NOTCHECKEDOUT           = -4; // returned by SccCheckin or SccRemove
		                                                       // if the file is not checked out by the user
		internal const int SCC_E_ALREADYCHECKEDOUT       = -5; // returned by SccCheckout when user already has file checked out
		internal const int SCC_E_FILEISLOCKED            = -6; // returned by SccCheckout when the file is locked preventing new versions
		internal const int SCC_E_FILEOUTEXCLUSIVE        = -7; // returned by SccCheckout when another user has done an exclusive checkout
		internal const int SCC_E_ACCESSFAILURE           = -8; // There was a problem accessing the source control system,
		                                                       // probably due to network or contention issues. A retry is recommended.
		internal const int SCC_E_CHECKINCONFLICT         = -9; // A conflict occurred during check in
		internal const int SCC_E_FILEALREADYEXISTS       = -10; // Attempt to do SccAdd when the file is already under source control
		internal const int SCC_E_FILENOTCONTROLLED       = -11; // Attempt to do a non-SccAdd operation on a file which is not under source code control
		internal const int SCC_E_FILEISCHECKEDOUT        = -12; // Attempt to do an operation which requires that the file not be
		                                                        // checked out when it is checked out
		internal const int SCC_E_NOSPECIFIEDVERSION      = -13; // Version-specific get cannot be done because there is no specific version
		internal const int SCC_E_OPNOTSUPPORTED          = -14; // Returned from SccGetCommandOptions for Source Control API commands that
		                                                        // the source control system does not support
		internal const int SCC_E_NONSPECIFICERROR        = -15; // Nonspecific error
		internal const int SCC_E_OPNOTPERFORMED          = -16; // Operation was not performed
		internal const int SCC_E_TYPENOTSUPPORTED        = -17; // File type (BINARY,TEXT) is not supported
		internal const int SCC_E_VERIFYMERGE             = -18; // returned from SccCheckin:
		                                                        // File has been auto-merged, but has not been checked in, 
		                                                        // pending user verification
		internal const int SCC_E_FIXMERGE                = -19; // returned from SccCheckin:
		                                                        // File has been auto-merged, but has not been checked in, 
		                                                        // because of merge conflict which must be resolved manually
		internal const int SCC_E_SHELLFAILURE            = -20; // Shell failure
		internal const int SCC_E_INVALIDUSER             = -21; // Attempt to execute command that requires a valid username
		                                                        // but user could not log in to source control system
		internal const int SCC_E_PROJECTALREADYOPEN      = -22; // SccOpenProject was called, but a project was
		                                                        // already open
		internal const int SCC_E_PROJSYNTAXERR           = -23; // There was an error in the project file syntax
		internal const int SCC_E_INVALIDFILEPATH         = -24; // A bad file path was passed into a API command
		internal const int SCC_E_PROJNOTOPEN             = -25; // A file-related command was called, but no
		                                                        // project was open
		internal const int SCC_E_NOTAUTHORIZED           = -26; // User is not allowed to do this operation
		internal const int SCC_E_FILESYNTAXERR           = -27;
		internal const int SCC_E_FILENOTEXIST            = -28; // (non-controlled) file does not exist in the local project path
		internal const int SCC_E_CONNECTIONFAILURE       = -29; // A connection failure of some kind occurred. The provider is
		                                                        // temporarily unable to perform operations.
		internal const int SCC_E_UNKNOWNERROR            = -30; // Unknown error
		internal const int SCC_E_BACKGROUNDGETINPROGRESS = -31; // Background get operation is in progress

		// Warnings
		internal const int SCC_I_SHARESUBPROJOK          = 7;  // sharing subprojects is OK
		internal const int SCC_I_FILEDIFFERS             = 6;  // return by SccPopulateList, file is different in current project
		internal const int SCC_I_RELOADFILE              = 5;  // Checked-out file was reloaded from source control
		internal const int SCC_I_FILENOTAFFECTED         = 4;  // ok, but the file didnt need to be modified anyway
		internal const int SCC_I_PROJECTCREATED          = 3;  // New project was created
		internal const int SCC_I_OPERATIONCANCELED       = 2;  // a user cancelled the operation in the interface
		internal const int SCC_I_ADV_SUPPORT             = 1;  // Get/Checkout/Checkin will do something rational
		                                                        // with a directory name or project name
		#endregion
		
		#region SCC Capabilities
		
		internal const int SCC_AUXLABEL_LEN              = 31;
		internal const int SCC_NAME_LEN                  = 31;
		internal const int SCC_USER_LEN                  = 31;
		internal const int SCC_PRJPATH_LEN               = 300;

		internal const uint SCC_CAP_REMOVE                = 0x00000001;
		internal const uint SCC_CAP_RENAME                = 0x00000002;
		internal const uint SCC_CAP_DIFF                  = 0x00000004;
		internal const uint SCC_CAP_HISTORY               = 0x00000008;
		internal const uint SCC_CAP_PROPERTIES            = 0x00000010;
		internal const uint SCC_CAP_RUNSCC                = 0x00000020;
		internal const uint SCC_CAP_GETCOMMANDOPTIONS     = 0x00000040;
		internal const uint SCC_CAP_GETEVENTS             = 0x00000100;
		internal const uint SCC_CAP_GETPROJPATH           = 0x00000200;
		internal const uint SCC_CAP_ADDFROMSCC            = 0x00000400;
		internal const uint SCC_CAP_COMMENTCHECKOUT       = 0x00000800;
		internal const uint SCC_CAP_COMMENTCHECKIN        = 0x00001000;
		internal const uint SCC_CAP_COMMENTADD            = 0x00002000;
		internal const uint SCC_CAP_COMMENTREMOVE         = 0x00004000;
		internal const uint SCC_CAP_TEXTOUT               = 0x00008000;
		internal const uint SCC_CAP_ADD_STORELATEST       = 0x00200000;
		internal const uint SCC_CAP_HISTORY_MULTFILE      = 0x00400000;
		internal const uint SCC_CAP_IGNORECASE            = 0x00800000;
		internal const uint SCC_CAP_IGNORESPACE           = 0x01000000;
		internal const uint SCC_CAP_SCCFILE               = 0x80000000;
		
		#endregion
		
		#region Options for SccSetOption
		
		internal const uint SCC_OPT_EVENTQUEUE      = 0x00000001; // for background threading: window handle
		internal const uint SCC_OPT_USERDATA        = 0x00000002; // a number supplied by the calling application which can be referenced in the provider
		internal const uint SCC_OPT_HASCANCELMODE   = 0x00000003; // whether to enable cancel checkout option in the change package dialog box
		internal const uint SCC_OPT_NAMECHANGEPFN   = 0x00000004; // notify the source control system on file rename
		internal const uint SCC_OPT_SCCCHECKOUTONLY = 0x00000005; // Enable/disable Unix 'checkout -u' option
		internal const uint SCC_OPT_SHARESUBPROJ    = 0x00000006; // Enable/disable Visual SourceSafe 'share' option on AddFromScc when adding a folder
		
		// Option values:
		internal const uint SCC_OPT_EQ_DISABLE      = 0x00000000;
		internal const uint SCC_OPT_EQ_ENABLE       = 0x00000001;
		
		internal const uint SCC_OPT_HCM_NO          = 0x00000000;
		internal const uint SCC_OPT_HCM_YES         = 0x00000001;
		
		internal const uint SCC_OPT_SCO_NO          = 0x00000000;
		internal const uint SCC_OPT_SCO_YES         = 0x00000001;
		
		#endregion
		
		#region SccErrorDescription
		
		internal static string SccErrorDescription(int SccErrorCode)
		{
			switch (SccErrorCode)
			{
				case SCC_E_INITIALIZEFAILED:
					return "System/project/parent project could not be initialized (depends upon function).";
				case SCC_E_UNKNOWNPROJECT:
					return "The project is unknown.";
				case SCC_E_COULDNOTCREATEPROJECT:
					return "Project could not be created.";
				case SCC_E_NOTCHECKEDOUT:
					return "The user has not checked out the file, so cannot check it in.";
				case SCC_E_ALREADYCHECKEDOUT:
					return "The user already has the file checked out.";
				case SCC_E_FILEISLOCKED:
					return "The file is locked, prohibiting the creation of new versions.";
				case SCC_E_FILEOUTEXCLUSIVE:
					return "Another user has done an exclusive checkout on this file.";
				case SCC_E_ACCESSFAILURE:
					return "There was a problem accessing the source control system, probably due "
					     + "to network or contention issues. A retry is recommended.";
				case SCC_E_CHECKINCONFLICT:
					return "There was a conflict during check in.";
				case SCC_E_FILEALREADYEXISTS:
					return "The selected file is already under source control.";
				case SCC_E_FILENOTCONTROLLED:
					return "The selected file is not under source code control.";
				case SCC_E_FILEISCHECKEDOUT:
					return "The file is checked out.";
				case SCC_E_NOSPECIFIEDVERSION:
					return "There is no specified version.";
				case SCC_E_OPNOTSUPPORTED:
					return "The source control system does not support this operation.";
				case SCC_E_NONSPECIFICERROR:
					return "Nonspecific error.";
				case SCC_E_OPNOTPERFORMED:
					return "The operation was not performed.";
				case SCC_E_TYPENOTSUPPORTED:
					return "The type of the file (for example, binary) is not supported by the source control system.";
				case SCC_E_VERIFYMERGE:
					return "File has been auto-merged but has not been checked in pending user verification.";
				case SCC_E_FIXMERGE:
					return "File has been auto-merged but has not been checked in due to a merge "
					     + "conflict that must be manually resolved.";
				case SCC_E_SHELLFAILURE:
					return "Error due to a shell failure.";
				case SCC_E_INVALIDUSER:
					return "The user could not log in to the source control system.";
				case SCC_E_PROJECTALREADYOPEN:
					return "The project is already open.";
				case SCC_E_PROJSYNTAXERR:
					return "Invalid project syntax.";
				case SCC_E_INVALIDFILEPATH:
					return "Invalid or unusable file path.";
				case SCC_E_PROJNOTOPEN:
					return "No project is currently open.";
				case SCC_E_NOTAUTHORIZED:
					return "The user is not allowed to perform this operation.";
				case SCC_E_FILESYNTAXERR:
					return "File syntax error.";
				case SCC_E_FILENOTEXIST:
					return "Local file was not found.";
				case SCC_E_CONNECTIONFAILURE:
					return "There was a connection failure.";
				
				case SCC_E_BACKGROUNDGETINPROGRESS:
					return "Background get operation is currently in progress.";
				case SCC_E_UNKNOWNERROR:
					return "Unknown error.";
				default:
					return "SccErrorDescription(): Unknown error code!";
			}
		}
		
		#endregion
		
		#region GetCommandOptions

		public enum SCCCOMMAND
		{
			SCC_COMMAND_GET        = 0,
			SCC_COMMAND_CHECKOUT   = SCC_COMMAND_GET + 1,
			SCC_COMMAND_CHECKIN    = SCC_COMMAND_CHECKOUT + 1,
			SCC_COMMAND_UNCHECKOUT = SCC_COMMAND_CHECKIN + 1,
			SCC_COMMAND_ADD        = SCC_COMMAND_UNCHECKOUT + 1,
			SCC_COMMAND_REMOVE     = SCC_COMMAND_ADD + 1,
			SCC_COMMAND_DIFF       = SCC_COMMAND_REMOVE + 1,
			SCC_COMMAND_HISTORY    = SCC_COMMAND_DIFF + 1,
			SCC_COMMAND_RENAME     = SCC_COMMAND_HISTORY + 1,
			SCC_COMMAND_PROPERTIES = SCC_COMMAND_RENAME + 1,
			SCC_COMMAND_OPTIONS    = SCC_COMMAND_PROPERTIES + 1
		};

		internal const int SCC_PDL_ONELEVEL          = 0;
		internal const int SCC_PDL_RECURSIVE         = 1;
		internal const int SCC_PDL_INCLUDEFILES      = 2;
		
		#endregion		

		#region SCC File Add Types

		public enum SCCFileType
		{
			/// <summary>
			/// Automatic detection of the file type based upon file extension.
			/// </summary>
			SCC_FILETYPE_AUTO = 0x00000000,
			/// <summary>
			/// File type is regarded as text in Source Control
			/// </summary>
			/// <remarks>
			/// Providers with more detailed file type than BIN vs TEXT will record the file
			/// as ANSI text.  Providers that do not recognize ANSI text will record the file as binary
			/// and return SCC_E_FILETYPENOTSUPPORTED as described in the Error Codes section.
			/// </remarks>
			SCC_FILETYPE_TEXT = 0x00000001,
			/// <summary>
			/// File type is regarded as binary in Source Control.
			/// </summary>
			SCC_FILETYPE_BINARY = 0x00000002,
			/// <summary>
			/// Supplemental flag which can be combined with SCC_FILETYPE_* to indicate that the version applied to source
			/// control should be stripped off.
			/// </summary>
			/// <remarks>If this flag is not supported by the provider it will return
			/// SCC_E_OPNOTSUPPORTED, as described in the Error Codes section. </remarks>
			SCC_ADD_STORELATEST = 0x00000004,
			/// <summary>
			/// Text with unknown encoding (ansi with any code page or BOM utf8).
			/// </summary>
			SCC_FILETYPE_TEXT_ANSI = 0x00000008,
			/// <summary>
			/// Text with BOM utf8.
			/// </summary>
			SCC_FILETYPE_UTF8 = 0x00000010,
			/// <summary>
			/// Text with BOM utf16le.
			/// </summary>
			SCC_FILETYPE_UTF16LE = 0x00000020,
			/// <summary>
			/// Text with BOM utf16be.
			/// </summary>
			SCC_FILETYPE_UTF16BE = 0x00000040
		}
		
		#endregion
		
		#region SCC File Status
		
		public enum SccStatus
		{
			SCC_STATUS_INVALID = -1,
			SCC_STATUS_NOTCONTROLLED = 0,
			SCC_STATUS_CONTROLLED = 1,
			SCC_STATUS_CHECKEDOUT = 1 << 1, // status is checked out
			SCC_STATUS_OUTOTHER = 1 << 2, // status is checked our by somebody else
			SCC_STATUS_OUTEXCLUSIVE = 1 << 3, // status is exclusive checked out
			SCC_STATUS_OUTMULTIPLE = 1 << 4, // status is multiple checked out
			SCC_STATUS_OUTOFDATE = 1 << 5, // status is out of date
			SCC_STATUS_DELETED = 1 << 6, // status is deleted in working folder
			SCC_STATUS_LOCKED = 1 << 7, // status is locked in repository
			SCC_STATUS_MERGED = 1 << 8, // status is merged
			SCC_STATUS_SHARED = 1 << 9, // status is shared
			SCC_STATUS_PINNED = 1 << 10, // status is pinned
			SCC_STATUS_MODIFIED = 1 << 11, // status is modified
			SCC_STATUS_OUTBYUSER = 1 << 12, // file is checked out by the current user
			SCC_STATUS_NOMERGE = 1 << 13, // merge not allowed; i.e., must check out exclusively
			SCC_STATUS_RESERVED_1 = 1 << 14,
			SCC_STATUS_RESERVED_2 = 1 << 15
		}


		#endregion SCC File Status
		#region P/Invoke

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPWStr)] string lpFileName);

		[DllImport("kernel32", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
		internal static extern bool FreeLibrary(IntPtr hLibModule);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
		internal static extern IntPtr
			GetProcAddress(IntPtr hModule,
			               [MarshalAs(UnmanagedType.LPStr)] string procName
			);

		internal const string SCCCLOSEPROJECT = "SccCloseProject";
		internal const string SCCGETCOMMANDOPTIONS = "SccGetCommandOptions";
		internal const string SCCGETVERSION = "SccGetVersion";
		internal const string SCCINITIALIZE = "SccInitialize";
		internal const string SCCOPENPROJECT = "SccOpenProject";
		internal const string SCCSETOPTION = "SccSetOption";
		internal const string SCCUNINITIALIZE = "SccUninitialize";
		internal const string SCCADD = "SccAdd";
		internal const string SCCADDFROMSCC = "SccAddFromScc";
		internal const string SCCBEGINBATCH = "SccBeginBatch";
		internal const string SCCCHECKIN = "SccCheckin";
		internal const string SCCCHECKOUT = "SccCheckout";
		internal const string SCCDIFF = "SccDiff";
		internal const string SCCENDBATCH = "SccEndBatch";
		internal const string SCCGET = "SccGet";
		internal const string SCCGETPROJPATH = "SccGetProjPath";
		internal const string SCCHISTORY = "SccHistory";
		internal const string SCCPOPULATELIST = "SccPopulateList";
		internal const string SCCPROPERTIES = "SccProperties";
		internal const string SCCQUERYINFO = "SccQueryInfo";
		internal const string SCCREMOVE = "SccRemove";
		internal const string SCCRENAME = "SccRename";
		internal const string SCCRUNSCC = "SccRunScc";
		internal const string SCCUNCHECKOUT = "SccUncheckout";
		internal const string SCCGETEXTENDEDCAPABILITIES = "SccGetExtendedCapabilities";
		internal const string SCCQUERYCHANGES = "SccQueryChanges";
		#endregion
	}
}
