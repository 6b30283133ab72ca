using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Core;
using Ranorex.Libs;
namespace Ranorex.Plugin
{
	public class JavaFlavor : Ranorex.Core.Flavor
	{
		private JavaFlavor()  : base("Java", "The Java AWT/Swing/SWT/OracleForms/FX flavor.")
		{
			
		}

		private static readonly JavaFlavor instance = new JavaFlavor();
		private static byte[] defaultJavaPackage = null;
		
		public static JavaFlavor Instance
		{
			get	{ return instance; }
		}

		public override bool UseDesktopImageCapture
		{
			get	{ return true; }
		}

		/// <summary>
		/// Gets the byte array with the default Ranorex Java helper package
		/// </summary>
		/// <returns>The default Java helper package.</returns>
		/// <exception cref="RanorexException">If package can not be found, because e.g. the
		/// RanorexAutomation.jar can not be found in the bin-folder.</exception>
		internal static byte[] GetDefaultJavaPackage()
		{
			// Built once and reused; concurrent first calls may each build the package, and the
			// last assignment wins.
			if (defaultJavaPackage == null)
			{
				string inputDir = RanorexEnvironment.GetRanorexAssemblyDir();
				
				if (inputDir == null)
					ThrowJavaPackageNotFoundException();
				
				var inputFile = Path.Combine(inputDir, "RanorexAutomation.jar");
				
				if (!File.Exists(inputFile))
					ThrowJavaPackageNotFoundException();
				
				// Any failure while reading the jar propagates and leaves the field null so a
				// later call tries again.
				defaultJavaPackage = PackageJavaClasses(inputFile);
			}
			
			return defaultJavaPackage;
		}

		internal static string EmptyToNull(string input)
		{
			return (string.IsNullOrEmpty(input)) ? null : input;
		}
		
		private static void ThrowJavaPackageNotFoundException()
		{
			throw new RanorexException("Failed to find Ranorex java class package.");
		}
		
		/// <summary>
		/// Packages all java classes into a single java library which can be used to load at once
		/// via defineClass.
		/// </summary>
		/// <returns>The packaged java classes.</returns>
		private static byte[] PackageJavaClasses(string fileName)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			
			List<JavaClassParser.JavaClass> javaClasses = new List<JavaClassParser.JavaClass>();
			
			using (var zip = new Ionic.Zip.ZipFile(fileName))
			{
				foreach (var entry in zip)
				{
					if (!entry.IsDirectory 
					    && entry.FileName.ToLowerInvariant().EndsWith(".class"))
					{
						var nms = new MemoryStream();
						entry.Extract(nms);
						
						var clazz = JavaClassParser.Parse(nms.ToArray());
						javaClasses.Add(clazz);
					}
				}
			}
			
			// Classes are written in resolved load order so each can be defined after the classes
			// it depends on.
			List<JavaClassParser.JavaClass> sortedClasses = JavaClassParser.ResolveLoadOrder(javaClasses);
			
			bw.Write(sortedClasses.Count);
			foreach (var d in sortedClasses)
			{
				// Internal names use '/', e.g. "a/b/C" is written as "a.b.C".
				var cBytes = System.Text.Encoding.UTF8.GetBytes(d.ClassName.Replace('/','.'));
				bw.Write(cBytes.Length+1);
				bw.Write(cBytes);
				bw.Write((byte)0);
				
				bw.Write(d.Data.Length);
				bw.Write(d.Data);
			}

			return ms.ToArray();
		}
	}
}
