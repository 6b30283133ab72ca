/*
 * Exposes bitmaps from the Controls.Images resources as static properties of one class, so code in
 * this add-in reads its images from a single place. Each property is an expression-bodied getter,
 * so the resource is read again on every access rather than cached here. Most property names
 * repeat the resource name and its size suffix exactly.
 */
#region Using directives

using System.Drawing;

#endregion

namespace Ranorex.Addins
{
    /// <summary>
    /// This class provides the image resources that are needed in the Controls project of this add-in
    /// </summary>
    internal static class ControlsImageProvider
    {
        /// <summary>
        /// The property name drops the 4000x40 suffix that the resource name carries, so callers do
        /// not see the size.
        /// </summary>
        public static Bitmap TopAccentBackground => Controls.Images.TopAccentBackground4000x40;

        #region Button images

        /// <summary>
        /// Button images come in states named Inactive, Over and Disabled, all marked 110x35. The
        /// Add button has no Disabled image in this class.
        /// </summary>
        public static Bitmap AddInactive110x35 => Controls.Images.AddInactive110x35;
        public static Bitmap AddOver110x35 => Controls.Images.AddOver110x35;

        /// <summary>
        /// The stop-recording button has all three states, with Recording_Stop standing for the
        /// inactive one.
        /// </summary>
        public static Bitmap Recording_Stop110x35 => Controls.Images.Recording_Stop110x35;
        public static Bitmap Recording_StopOver110x35 => Controls.Images.Recording_StopOver110x35;
        public static Bitmap Recording_StopDisabled110x35 => Controls.Images.Recording_StopDisabled110x35;

        public static Bitmap Logo80x24 => Controls.Images.Logo80x24;

        /// <summary>
        /// The variables button has all three states.
        /// </summary>
        public static Bitmap VariablesInactive110x35 => Controls.Images.VariablesInactive110x35;
        public static Bitmap VariablesOver110x35 => Controls.Images.VariablesOver110x35;
        public static Bitmap VariablesDisabled110x35 => Controls.Images.VariablesDisabled110x35;

        /// <summary>
        /// The code module run buttons come in four variants: run, run endpoint, and each of these
        /// with debugger. Each variant has Disabled, Inactive and Over images, and they are listed
        /// alphabetically rather than grouped by variant.
        /// </summary>
        public static Bitmap CodeModule_RunDisabled110x35 => Controls.Images.CodeModule_RunDisabled110x35;
        public static Bitmap CodeModule_RunEndpointDisabled110x35 => Controls.Images.CodeModule_RunEndpointDisabled110x35;
        public static Bitmap CodeModule_RunEndpointInactive110x35 => Controls.Images.CodeModule_RunEndpointInactive110x35;
        public static Bitmap CodeModule_RunEndpointOver110x35 => Controls.Images.CodeModule_RunEndpointOver110x35;
        public static Bitmap CodeModule_RunEndpointWithDebuggerDisabled110x35 => Controls.Images.CodeModule_RunEndpointWithDebuggerDisabled110x35;
        public static Bitmap CodeModule_RunEndpointWithDebuggerInactive110x35 => Controls.Images.CodeModule_RunEndpointWithDebuggerInactive110x35;
        public static Bitmap CodeModule_RunEndpointWithDebuggerOver110x35 => Controls.Images.CodeModule_RunEndpointWithDebuggerOver110x35;
        public static Bitmap CodeModule_RunInactive110x35 => Controls.Images.CodeModule_RunInactive110x35;
        public static Bitmap CodeModule_RunOver110x35 => Controls.Images.CodeModule_RunOver110x35;
        public static Bitmap CodeModule_RunWithDebuggerDisabled110x35 => Controls.Images.CodeModule_RunWithDebuggerDisabled110x35;
        public static Bitmap CodeModule_RunWithDebuggerInactive110x35 => Controls.Images.CodeModule_RunWithDebuggerInactive110x35;
        public static Bitmap CodeModule_RunWithDebuggerOver110x35 => Controls.Images.CodeModule_RunWithDebuggerOver110x35;

        #endregion

        /// <summary>
        /// This is the only image outside the button region that carries a bare 16 size.
        /// </summary>
        public static Bitmap Variables_IconNotInUse16 => Controls.Images.Variables_IconNotInUse16;
    }
}
