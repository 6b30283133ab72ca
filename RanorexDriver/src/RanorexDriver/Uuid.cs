using System;

namespace RanorexDriver
{
    public static class Uuid
    {
        /// <summary>
        /// Generates a UUID according to RFC4122.
        /// </summary>
        /// <returns>A UUID as string, consisting of 32 lowercase hex digits without any separators.</returns>
        public static string New()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
