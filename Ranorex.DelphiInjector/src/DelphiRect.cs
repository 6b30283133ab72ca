/*
 * Element bounds as left, top, width and height, not right and bottom.
 */
using System;

namespace Ranorex.DelphiInjector {
    [Serializable]
    public struct DelphiRect {
        public int Left;
        public int Top;
        public int Width;
        public int Height;
    }
}
