namespace GRemovalTool
{
    class Program
    {
        static int Main(string[] args)
        {
            
            GRemovalToolHelper _GRemovalToolHelper = new GRemovalToolHelper();

            int result = 0;
            
            // Each 0 return starts a new pass, so interactive use repeats until exit or
            // completion.
            while (result == 0)
            {
                result = _GRemovalToolHelper.StartRemoving();
            }

            //For service return negative numbers to this app. No matter for user.
            if (result == -1)
            {
                result = 0;
            }

            return result;
        }
    }
}
