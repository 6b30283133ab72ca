/*
 * Calls StartCheck repeatedly while it returns 0, then exits with 0 for -1 and with the returned
 * value otherwise.
 */
namespace GFilesCheck
{
    class Program
    {
        static int Main(string[] args)
        {
            GFilesCheckHelper helper = new GFilesCheckHelper();
            int errorValue = 0;
            while (errorValue == 0)
            {
                errorValue = helper.StartCheck();
            }
            if (errorValue == -1)
            {
                return 0;
            }
            return errorValue;
        }
    }
}
