// Stand-in for System.DirectoryServices.AccountManagement.UserPrincipal of the .NET Framework (under Mono, which
// lacks the assembly): a machine with no directory (domain) account has no current user principal.
namespace System.DirectoryServices.AccountManagement
{
    public class UserPrincipal
    {
        private UserPrincipal()
        {
        }

        public static UserPrincipal Current => null;
    }
}
