namespace Ranorex.Common.CredentialManagement
{
    /// <summary>
    /// How long a stored credential lives (the CRED_PERSIST values of the Windows credential store).
    /// </summary>
    public enum PersistanceType
    {
        Session = 1,
        LocalComputer = 2,
        Enterprise = 3
    }
}
