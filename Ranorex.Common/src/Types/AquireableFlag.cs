/*
 * A struct flag whose Aquire returns true only on the call that changes it from unset to set, and
 * whose Reset clears it again.
 */
namespace Ranorex.Common.Types
{
    public struct AquireableFlag
    {
        private bool isAquired;
        public AquireableFlag (bool isAquired)
        {
            this.isAquired = isAquired;
        }

        public bool Aquire()
        {
            var result = isAquired;
            if (!isAquired)
                isAquired = true;

            return !result;
        }

        public void Reset()
        {
            isAquired = false;
        }
    }
}
