/*
 * Compares two files for equal content. Files whose lengths differ return false at once. Otherwise
 * both files are read in 8-byte blocks, and each block pair is compared as an Int64.
 */
using System;
using System.IO;

namespace Ranorex.Libs
{
    internal sealed class FileUtil
    {
        private const int BYTES_TO_READ = sizeof(Int64);

        public static bool FilesAreEqual(Common.Types.AbsoluteFilePath first, Common.Types.AbsoluteFilePath second)
        {
            FileInfo firstInfo = new FileInfo(first.Value);
            FileInfo secondInfo = new FileInfo(second.Value);

            if (firstInfo.Length != secondInfo.Length)
            {
                return false;
            }
            
            // Example: a 20-byte file takes Ceiling(20 / 8) = 3 reads.
            int iterations = (int)Math.Ceiling((double)firstInfo.Length / BYTES_TO_READ);

            using (FileStream fs1 = firstInfo.OpenRead())
            using (FileStream fs2 = secondInfo.OpenRead())
            {
                byte[] one = new byte[BYTES_TO_READ];
                byte[] two = new byte[BYTES_TO_READ];

                for (int i = 0; i < iterations; i++)
                {
                    fs1.Read(one, 0, BYTES_TO_READ);
                    fs2.Read(two, 0, BYTES_TO_READ);

                    // The first differing block ends the comparison with false.
                    if (BitConverter.ToInt64(one, 0) != BitConverter.ToInt64(two, 0))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
