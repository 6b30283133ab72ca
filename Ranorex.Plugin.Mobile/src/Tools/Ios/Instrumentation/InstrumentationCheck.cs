/*
 * Decides whether a binary already carries the automation engine by reading its bytes as text
 * lines and looking for the literal marker @"RxAutomationEngine". The first answer is cached, so
 * later calls return it without scanning again.
 */
using System;
using System.IO;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    internal class InstrumentationCheck
    {
        private readonly byte[] binaryData;
        /// <summary>
        /// Null until the first call to IsStaticLibInstrumented. After that it holds the cached
        /// result, including a false stored after a failed scan.
        /// </summary>
        private bool? isInstrumented;

        public InstrumentationCheck(byte[] binaryData)
        {
            if (binaryData == null){
                throw new ArgumentNullException("binaryData");
            }
            this.binaryData = binaryData;
        }

        public bool IsStaticLibInstrumented(){
            if (isInstrumented.HasValue){
                return isInstrumented.Value;
            }

            try                
            {
                using (var ms = IosUtil.CreateReadonlyExposableMemoryStream(binaryData))
                using (var sr = new StreamReader(ms))
                {
                    // Peek returns -1 at the end of the stream, so the loop reads every line. It
                    // stops early only when a line contains the marker.
                    while (sr.Peek() >= 0)
                    {
                        var line = sr.ReadLine();
                        if (line.Contains("@\"RxAutomationEngine\"")){
                            return (isInstrumented = true).Value;
                        }
                    }
                    return (isInstrumented = false).Value;
                }
            }
            catch (Exception){
                // Any exception while reading counts as "not instrumented", and that false is
                // cached as well.
                return (isInstrumented = false).Value;
            }
        }
    }
}
