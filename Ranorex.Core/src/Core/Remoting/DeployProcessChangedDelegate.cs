namespace Ranorex.Core.Remoting
{
    /// <summary>Delegate for handling device deployment progress changes.</summary>
    /// <param name="progress">Progress value</param>
    /// <param name="msg">Message</param>
	public delegate void DeployProcessChangedDelegate(int progress, string msg);
}
