/*
 * Receives a notification, with the file name, when a file is saved or closed.
 */
namespace Ranorex.Contracts.Studio
{
	interface ICoachService
	{
		void FileSaved(string filename);
		void FileClosed(string filename);
	}
}
