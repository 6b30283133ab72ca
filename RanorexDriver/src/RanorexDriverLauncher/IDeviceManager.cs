/*
 * Describes a device that is initialised, started, stopped and terminated, reporting a
 * DeviceStatus and named boolean status flags.
 */
using System.Collections.Generic;

namespace RanorexDriverLauncher
{
	public enum DeviceStatus
	{
		Uninitialised,
		Initialised,
		Starting,
		Running,
		Error
	}

	public interface IDeviceManager
	{
		string DeviceName { get; }
		void Initialise();
		void Start();
		void Stop();
		void Terminate();
		DeviceStatus Status { get; }
		List<KeyValuePair<string, bool>> StatusFlags { get; }
	}
}
