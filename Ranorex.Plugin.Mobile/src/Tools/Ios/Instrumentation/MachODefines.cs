namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Defines needed by the MachO classes.
    /// </summary>
    class MachODefines
    {
        /// <summary>
        /// FAT Magic header in little endian byte order.
        /// </summary>
        internal const uint FAT_MAGIC = 0xCAFEBABE;

        /// <summary>
        /// FAT Magic header in big endian byte order.
        /// </summary>
        internal const uint FAT_CIGAM = 0xBEBAFECA;

        /// <summary>
        /// MH Magic header in little endian byte order.
        /// </summary>
        internal const uint MH_MAGIC = 0xFEEDFACE;

        /// <summary>
        /// MH Magic header in bigendian byte order.
        /// </summary>
        internal const uint MH_CIGAM = 0xCEFAEDFE;

        /// <summary>
        /// MH Magic header (64 bit) in little endian byte order.
        /// </summary>
        internal const uint MH_MAGIC_64 = 0xFEEDFACF;

        /// <summary>
        /// MH Magic header (64 bit) in big endian byte order.
        /// </summary>
        internal const uint MH_CIGAM_64 = 0xCFFAEDFE;

        /// <summary>
        /// Magic header for sigining Embedded.
        /// </summary>
        internal const uint MAGIC_SIGNATURE = 0xfade0cc0;
        internal const uint MAGIC_DETACHED_SIGNATURE = 0xfade0cc1;
        internal const uint MAGIC_ENTITLEMENT = 0xfade7171;
        internal const uint MAGIC_ENTITLEMENT_DER = 0xfade7172;
        internal const uint MAGIC_REQUIREMENT = 0xfade0c00;
        internal const uint MAGIC_REQUIREMENTS = 0xfade0c01;
        internal const uint MAGIC_CODEDIRECTORY = 0xfade0c02;
        internal const uint MAGIC_BLOB_WRAPPER = 0xfade0b01;


        /// <summary>
        /// SuperBlob handling Apple Generic Anchor Hash
        /// </summary>
        internal static uint[] APPLE_IOS_OID = { 0x0a, 0x2A864886, 0xF7636406, 0x02010000 };

        internal enum CpuType : uint
        {
            CPU_TYPE_X86 = 0x7,
            CPU_TYPE_X86_64 = 0x1000007,
            CPU_TYPE_ARM = 0xc,
            CPU_TYPE_ARM_64 = 0x100000c,
            CPU_TYPE_POWERPC = 0x12,
            CPU_TYPE_POWERPC64 = 0x1000012
        }

        internal enum CpuSubtypeArm : uint
        {
            CSARM_ALL = 0,
            CSARM_V4T = 5,
            CSARM_V6 = 6,
            CSARM_V5TEJ = 7,
            CSARM_XSCALE = 8,
            CSARM_V7 = 9,
            CSARM_V7F = 10,
            CSARM_V7S = 11,
            CSARM_V7K = 12
        }

        internal enum HeaderFileType : uint
        {
            /// <summary>
            /// Relocatable object file.
            /// </summary>
            MH_OBJECT = 0x1,

            /// <summary>
            ///  Demand paged executable file.
            /// </summary>
            MH_EXECUTE = 0x2,

            /// <summary>
            /// Fixed VM shared library file.
            /// </summary>
            MH_FVMLIB = 0x3,

            /// <summary>
            /// Core file.
            /// </summary>
            MH_CORE = 0x4,

            /// <summary>
            /// Preloaded executable file.
            /// </summary>
            MH_PRELOAD = 0x5,

            /// <summary>
            /// Dynamically bound shared library file.
            /// </summary>
            MH_DYLIB = 0x6,

            /// <summary>
            /// Dynamic link editor.
            /// </summary>
            MH_DYLINKER = 0x7,

            /// <summary>
            /// Dynamically bound bundle file.
            /// </summary>
            MH_BUNDLE = 0x8,

            /// <summary>
            ///  Shared library stub for static linking only, no section contents.
            /// </summary>
            MH_DYLIB_STUB = 0x9,

            /// <summary>
            /// Companion file with only debug sections.
            /// </summary>
            MH_DSYM = 0xa,

            /// <summary>
            /// x86_64 kexts.
            /// </summary>
            MH_KEXT_BUNDLE = 0xb,

            /// <summary>
            /// A file composed of other Mach-Os to be run in the same userspace sharing a single linkedit.
            /// </summary>
            MH_FILESET = 0xc
        }

        internal enum HeaderFlags : uint
        {
            MH_NOUNDEFS = 0x1,          // the object file has no undefined references
            MH_INCRLINK = 0x2,          // the object file is the output of an
            //  incremental link against a base file
            //  and can't be link edited again
            MH_DYLDLINK = 0x4,          // the object file is input for the dynamic linker
            //  and can't be staticly link edited again
            MH_BINDATLOAD = 0x8,        // the object file's undefined references are
            //  bound by the dynamic linker when loaded.
            MH_PREBOUND = 0x10,         // the file has its dynamic undefined references
            //  prebound.
            MH_SPLIT_SEGS = 0x20,        // the file has its read-only and read-write segments
            //  split
            MH_LAZY_INIT = 0x40,        // the shared library init routine is to be
            //  run lazily via catching memory faults to
            //  its writeable segments (obsolete)
            MH_TWOLEVEL = 0x80,         // the image is using two-level name space
            //  bindings
            MH_FORCE_FLAT = 0x100,      // the executable is forcing all images to
            //  use flat name space bindings
            MH_NOMULTIDEFS = 0x200,     // this umbrella guarantees no multiple
            //  defintions of symbols in its
            //  sub-images so the two-level namespace
            //  hints can always be used.
            MH_NOFIXPREBINDING = 0x400, // do not have dyld notify the
            //  prebinding agent about this executable
            MH_PREBINDABLE = 0x800,     // the binary is not prebound but can
            //  have its prebinding redone. only used
            //  when MH_PREBOUND is not set.
            MH_ALLMODSBOUND = 0x1000,   // indicates that this binary binds to
            //  all two-level namespace modules of
            //  its dependent libraries. only used
            //  when MH_PREBINDABLE and MH_TWOLEVEL
            //  are both set.
            MH_SUBSECTIONS_VIA_SYMBOLS = 0x2000,// safe to divide up the sections into
            //  sub-sections via symbols for dead
            //  code stripping
            MH_CANONICAL = 0x4000,      // the binary has been canonicalized via
            //  the unprebind operation
            MH_WEAK_DEFINES = 0x8000,   // the final linked image contains external
            //  weak symbols
            MH_BINDS_TO_WEAK = 0x10000,  // the final linked image uses weak symbols
            MH_ALLOW_STACK_EXECUTION = 0x20000,  // When this bit is set, all stacks
            //  in the task will be given stack
            //  execution privilege.  Only used in
            //  MH_EXECUTE filetypes.
            MH_ROOT_SAFE = 0x40000,     // When this bit is set, the binary
            //  declares it is safe for use in
            //  processes with uid zero

            MH_SETUID_SAFE = 0x80000,   // When this bit is set, the binary
            //  declares it is safe for use in
            //  processes when issetugid() is true

            MH_NO_REEXPORTED_DYLIBS = 0x100000, // When this bit is set on a dylib,
            //  the static linker does not need to
            //  examine dependent dylibs to see
            //  if any are re-exported
            MH_PIE = 0x200000,          // When this bit is set, the OS will
            //  load the main executable at a
            //  random address.  Only used in
            //  MH_EXECUTE filetypes.
            MH_DEAD_STRIPPABLE_DYLIB = 0x400000, // Only for use on dylibs. When
            //  linking against a dylib that
            //  has this bit set, the static linker
            //  will automatically not create a
            //  LC_LOAD_DYLIB load command to the
            //  dylib if no symbols are being
            //  referenced from the dylib.
            MH_HAS_TLV_DESCRIPTORS = 0x800000, // Contains a section of type
            //  S_THREAD_LOCAL_VARIABLES
            MH_NO_HEAP_EXECUTION = 0x1000000, // When this bit is set, the OS will
            //  run the main executable with
            //  a non-executable heap even on
            //  platforms (e.g. i386) that don't
            //  require it. Only used in MH_EXECUTE
            //  filetypes.
            MH_APP_EXTENSION_SAFE = 0x02000000, //The code was linked for use in an
            //  application extension.
            MH_NLIST_OUTOFSYNC_WITH_DYLDINFO = 0x04000000, //Allows identification of
            //  architecture in system
            //  after lipo. Using non-reserved
            //  bit was chosen in order not
            //  to reject current OS code. See
            //  PE00007144.
            MH_SIM_SUPPORT = 0x08000000, //Allow LC_MIN_VERSION_MACOS and
            //  LC_BUILD_VERSION load commands with
            //  the platforms macOS, macCatalyst,
            //  iOSSimulator, tvOSSimulator and
            //  watchOSSimulator.
            MH_DYLIB_IN_CACHE = 0x80000000, // Only for use on dylibs. When this bit
            //  is set, the dylib is part of the dyld
            //  shared cache, rather than loose in
            //  the filesystem.
        }

        internal enum LoadCommandType : uint
        {
            LC_REQ_DYLD = 0x80000000,
            LC_SEGMENT = 0x1, /* segment of this file to be mapped */
            LC_SYMTAB = 0x2, /* link-edit stab symbol table info */
            LC_SYMSEG = 0x3, /* link-edit gdb symbol table info (obsolete) */
            LC_THREAD = 0x4, /* thread */
            LC_UNIXTHREAD = 0x5, /* unix thread (includes a stack) */
            LC_LOADFVMLIB = 0x6, /* load a specified fixed VM shared library */
            LC_IDFVMLIB = 0x7, /* fixed VM shared library identification */
            LC_IDENT = 0x8, /* object identification info (obsolete) */
            LC_FVMFILE = 0x9, /* fixed VM file inclusion (internal use) */
            LC_PREPAGE = 0xa, /* prepage command (internal use) */
            LC_DYSYMTAB = 0xb, /* dynamic link-edit symbol table info */
            LC_LOAD_DYLIB = 0xc, /* load a dynamically linked shared library */
            LC_ID_DYLIB = 0xd, /* dynamically linked shared lib ident */
            LC_LOAD_DYLINKER = 0xe, /* load a dynamic linker */
            LC_ID_DYLINKER = 0xf, /* dynamic linker identification */
            LC_PREBOUND_DYLIB = 0x10, /* modules prebound for a dynamically 
			 * linked shared library */
            LC_ROUTINES = 0x11, /* image routines */
            LC_SUB_FRAMEWORK = 0x12, /* sub framework */
            LC_SUB_UMBRELLA = 0x13, /* sub umbrella */
            LC_SUB_CLIENT = 0x14, /* sub client */
            LC_SUB_LIBRARY = 0x15, /* sub library */
            LC_TWOLEVEL_HINTS = 0x16, /* two-level namespace lookup hints */
            LC_PREBIND_CKSUM = 0x17, /* prebind checksum */
            LC_LOAD_WEAK_DYLIB = 0x18 | LC_REQ_DYLD,
            LC_SEGMENT_64 = 0x19, /* 64-bit segment of this file to be mapped */
            LC_ROUTINES_64 = 0x1a, /* 64-bit image routines */
            LC_UUID = 0x1b, /* the uuid */
            LC_RPATH = 0x1c | LC_REQ_DYLD, /* runpath additions */
            LC_CODE_SIGNATURE = 0x1d, /* local of code signature */
            LC_SEGMENT_SPLIT_INFO = 0x1e, /* local of info to split segments */
            LC_REEXPORT_DYLIB = 0x1f | LC_REQ_DYLD, /* load and re-export dylib */
            LC_LAZY_LOAD_DYLIB = 0x20, /* delay load of dylib until first use */
            LC_ENCRYPTION_INFO = 0x21, /* encrypted segment information */
            LC_DYLD_INFO = 0x22, /* compressed dyld information */
            LC_DYLD_INFO_ONLY = 0x22 | LC_REQ_DYLD, /* compressed dyld information only */
            LC_LOAD_UPWARD_DYLIB = 0x23 | LC_REQ_DYLD, /* Load upward dylib */
            LC_VERSION_MIN_MACOSX = 0x24, /* build for MacOSX min OS version */
            LC_VERSION_MIN_IPHONEOS = 0x25, /* build for iPhoneOS min OS version */
            LC_FUNCTION_STARTS = 0x26, /* compressed table of function start addresses */
            LC_DYLD_ENVIRONMENT = 0x27, /* string for dyld to treat
					      like environment variable */
            LC_MAIN = 0x28 | LC_REQ_DYLD, /* replacement for UNIXTHREAD */
            LC_DATA_IN_CODE = 0x29, /* table of non-instructions in __text */
            LC_SOURCE_VERSION = 0x2A, /* source version used to build binary */
            LC_DYLIB_CODE_SIGN_DRS = 0x2B, /* Code signing DRs copied from linked dylibs */
            LC_ENCRYPTION_INFO_64 = 0x2C, /* 64-bit encrypted segment information */
            LC_LINKER_OPTION = 0x2D, /* linker options in MH_OBJECT files */
            LC_LINKER_OPTIMIZATION_HINT = 0x2E, /* optimization hints in MH_OBJECT files */
            LC_VERSION_MIN_TVOS = 0x2F, /* build for AppleTV min OS version */
            LC_VERSION_MIN_WATCHOS = 0x30, /* build for Watch min OS version */
            LC_NOTE = 0x31, /* arbitrary data included within a Mach-O file */
            LC_BUILD_VERSION = 0x32, /* build for platform min OS version */
            LC_DYLD_EXPORTS_TRIE = 0x33 | LC_REQ_DYLD, /* used with linkedit_data_command, payload is trie */
            LC_DYLD_CHAINED_FIXUPS = 0x34 | LC_REQ_DYLD, /* used with linkedit_data_command */
            LC_FILESET_ENTRY = 0x35 | LC_REQ_DYLD, /* used with fileset_entry_command */
        }

        internal enum ExprOp : int
        {
            OP_FALSE,           /* unconditionally false */
            OP_TRUE,            /* unconditionally true */
            OP_IDENT,           /* match canonical code [string] */
            OP_APPLE_ANCHOR,     /* signed by Apple as Apple's product [none] */
            OP_ANCHOR_HASH,      /* match anchor [cert index; digest] */
            OP_INFO_KEY_VALUE,   /* *legacy* - use OP_INFO_KEY_FIELD [key; value] */
            OP_AND,             /* binary prefix expr AND expr [expr; expr] */
            OP_OR,              /* binary prefix expr OR expr [expr; expr] */
            OP_CD_HASH,          /* match hash of CodeDirectory directly [cd hash] */
            OP_NOT,             /* logical inverse [expr] */
            OP_INFO_KEY_FIELD,   /* Info.plist key field [string; match suffix] */
            OP_CERT_FIELD,       /* Certificate field [cert index; field name; match suffix] */
            OP_TRUSTED_CERT,     /* require trust settings to approve one particular cert [cert index] */
            OP_TRUSTED_CERTS,    /* require trust settings to approve the cert chain */
            OP_CERT_GENERIC,     /* Certificate component by OID [cert index; oid; match suffix] */
            OP_APPLE_GENERIC_ANCHOR, /* signed by Apple in any capacity */
            OP_ENTITLEMENT_FIELD,    /* entitlement dictionary field */
            OP_CERT_POLICY,      /* Certificate policy by OID [cert index; oid; match suffix] */
            OP_NAMED_ANCHOR,     /* named anchor type */
            OP_NAMED_CODE,       /* named subcomponent of code */
            OP_PLATFORM,         /* platform constraint [integer] */
            EXPR_OP_COUNT       /* (total operator count) */
        }

        internal enum MatchOperation : int
        {
            MATCH_EXISTS,           /* no value stored */
            MATCH_EQUAL,            /* equal (or share prefix of length) */
            MATCH_CONTAINS,         /* partial match (substring "in" superstring) */
            MATCH_BEGINS_WITH,      /* partial match of first part */
            MATCH_ENDS_WITH,        /* partial match of second part */
            MATCH_LESS_THAN,        /* less than (first common prefix determines order) */
            MATCH_GREATER_THAN,     /* greater than */
            MATCH_LESS_EQUAL,       /* less or equal */
            MATCH_GREATER_EQUAL,    /* greater or equal */

            /* These are defined for historical compatibility only. */
            MATCH_ON,       /* consider as time, exact match required */
            MATCH_BEFORE,   /* consider as time, before (excluding) */
            MATCH_AFTER,    /* consider as time, after (excluding) */
            MATCH_ON_OR_BEFORE, /* consider as time, before or on */
            MATCH_ON_OR_AFTER,  /* consider as time, after or on */

            MATCH_ABSENT    /* certificate component must not be present */
        }
    }
}
