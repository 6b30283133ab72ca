/*
 * Holds the coach notification group, which stays null until RegisterRxCoachGroup registers it
 * with the given notifications service.
 */
using static Ranorex.Core.BaseServices;
using Ranorex.Core.NotificationService;

namespace Ranorex.Sharpdevelop.Coach
{
	internal static class RxNotificationGroups
	{
		internal static NotificationGroup RxCoachGroup { get; private set; }



		internal static void RegisterRxCoachGroup(INotificationsService nsv)
		{
			RxCoachGroup = nsv.RegisterGroup(RxNotificationResources.NotificationGroups_RxCoach, RxNotificationResources.NotificationGroups_RxCoachDetails);
		}

	}
}
