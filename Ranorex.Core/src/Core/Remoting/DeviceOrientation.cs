namespace Ranorex.Core.Remoting
{
    /// <summary>Device Orientation</summary>
	public enum DeviceOrientation
	{
        ///<summary>unknown Orientation</summary>
        Unknown = 0,
        ///<summary>portriat Orientation</summary>
		Portrait = 1,
        ///<summary>portriat upside down orientation</summary>
		PortraitUpsideDown = 2,
        ///<summary>landscape left Orientation</summary>
		LandscapeLeft = 3,
        ///<summary>landscape right Orientation</summary>
		LandscapeRight = 4
	}
}
