/*
 * Lets an activity store and read the path of its video file.
 */
namespace Ranorex.Core.Reporting
{
  internal interface ISupportsVideoActivity
  {
	  string VideoFilePath { get; set; }
  }
}
