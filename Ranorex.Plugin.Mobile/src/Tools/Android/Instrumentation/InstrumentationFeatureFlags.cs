/*
 * Turns an instrumentation argument string, optionally merged with the switches of
 * InstrumentApkOptions, into read-only feature switches. Most switches are true when their exact
 * token is present in the ArgumentList. -smali_redist may carry a percentage after '=', and -path
 * takes the next argument as the base directory of an overriding path service. That path service
 * is created once in the string constructor, so only the raw argument string can set it.
 */
using System.Linq;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils.Domain;
using System;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
	internal sealed class InstrumentationFeatureFlags
	{
		private static readonly string UseStaticFlag = "-static";
		private static readonly string UseMultiDexFlag = "-multidex";
		private static readonly string EnableDebugFlag = "-debug";
		private static readonly string OverridePath = "-path";
		private static readonly string CopyResources = "-copyres";
		private static readonly string ForceCompile = "-force";
		private static readonly string SkipValidation = "-novalidation";
		private static readonly string RedistFlag = "-smali_redist";
		private static readonly string AaptFlag = "-aapt";
		private static readonly string NoResFlag = "-nores";

		private readonly ArgumentList args;
		private readonly bool TryFixResFiles;

		public InstrumentationFeatureFlags(string arguments)
		{
			var tmp = arguments ?? string.Empty;
			args = new ArgumentList(tmp);
			OverridePathService = CreatePathService();
		}

		/// <summary>
		/// Runs the string constructor first, then adds the flag for each option that is set and
		/// not already present, so options can only switch features on, never off.
		/// TryFixResourceFiles has no flag, so with the string constructor alone TryFixResources
		/// stays false.
		/// </summary>
		public InstrumentationFeatureFlags(InstrumentApkOptions deployOptions) : this(deployOptions.InstrumentationFlags)
		{
			void EnsureArgAddedWhenOptionIsSet(string argument, bool optionValue)
			{
				if ((!args.Contains(argument)) & optionValue)
				{
					args.Add(argument);
				}
			}

			EnsureArgAddedWhenOptionIsSet(NoResFlag, deployOptions.AvoidResourcesDecompiling);
			EnsureArgAddedWhenOptionIsSet(RedistFlag, deployOptions.RedistributedSmali);
			EnsureArgAddedWhenOptionIsSet(UseStaticFlag, deployOptions.StaticInstrumentation);
			EnsureArgAddedWhenOptionIsSet(UseMultiDexFlag, deployOptions.MultidexApplication);
			EnsureArgAddedWhenOptionIsSet(EnableDebugFlag, deployOptions.DebugInformation);

			TryFixResFiles = deployOptions.TryFixResourceFiles;
		}

		public bool UseStaticInstrumentationMethod => args.Contains(UseStaticFlag);
		public bool UseMultiDex => args.Contains(UseMultiDexFlag);
		public bool EnableDebug => args.Contains(EnableDebugFlag);

		public bool CopyCustomResources => args.Contains(CopyResources);

		public bool ForceRecompile => args.Contains(ForceCompile);
		public bool SkipInheritanceValidation => args.Contains(SkipValidation);
		public bool Aapt => args.Contains(AaptFlag);
		public bool NoRes => args.Contains(NoResFlag);
		public bool TryFixResources => TryFixResFiles;
		/// <summary>
		/// Matches by prefix, so -smali_redist=30 counts as well as the bare flag.
		/// </summary>
		public bool SmaliRedist => args.ToList().Any(a => a.StartsWith(RedistFlag));
		/// <summary>
		/// -smali_redist=30 gives 30, while the bare flag or no flag gives 20. Single throws when
		/// more than one argument starts with the flag, and int.Parse throws on a non-numeric value
		/// after the last '='.
		/// </summary>
		public int SmaliRedistPercentage
		{
			get
			{
				if (SmaliRedist)
				{
					var tmp = args.ToList().Single(a => a.StartsWith(RedistFlag));
					if (tmp.Contains("="))
					{
						return int.Parse(tmp.Split('=').Last());
					}
				}
				return 20;
			}
		}

		public IPathService OverridePathService { get; }

		public bool UseOverridePathService => OverridePathService != null;

		private IPathService CreatePathService()
		{
			// -path followed by a value makes that value the execute base directory; with -path as
			// the last argument, or no -path at all, OverridePathService stays null.
			if (args.Contains(OverridePath) && args.HasNext(OverridePath))
			{
				var execPath = args.GetNext(OverridePath);
				var factory = new PathServiceFactory();
				return factory.Create(new OverrideBasePathService(execPath));
			} else
			{
				return null;
			} 
		}

		/// <summary>
		/// Builds a new instance without flags on every access.
		/// </summary>
		internal static InstrumentationFeatureFlags Empty => new InstrumentationFeatureFlags(string.Empty);
	}


    /// <summary>
    /// Path service whose execute base directory is the path given to its constructor; everything
    /// else comes from BasePathService.
    /// </summary>
    internal class OverrideBasePathService : BasePathService
    {
        private readonly string execPath;

        public OverrideBasePathService(string execPath)
        {
            this.execPath = execPath;
        }

        protected override string GetExecutePathBaseDirectory()
        {
            return execPath;
        }
    }
}
