/*
 * Registers the coach's notifications with the notification service and keeps the token returned
 * for each one, so other code can raise them through the static properties. RegisterNotifications
 * first registers the coach group and then registers every notification into that group. Each
 * notification gets a fixed Guid, a name, a details text and a popup. The popup HTML is built by
 * one of three helpers, each of which fills a template's {THEME} and {MESSAGE} placeholders using
 * the current IDE theme. The token properties stay null until RegisterNotifications has run, so it
 * must be called before any of them is read.
 */
using static Ranorex.Core.BaseServices;
using Ranorex.Core.NotificationService;
using Ranorex.Core.Utils.Help;


namespace Ranorex.Sharpdevelop.Coach
{
	/// <summary>
	/// Holds one token per coach notification; the tokens can only be set from inside this class,
	/// by RegisterNotifications.
	/// </summary>
	internal static class RxCoachNotifications
	{
		/// <summary>
		/// Recording notifications: these use the recording popup template, with the help links or
		/// limits some of them format into their text.
		/// </summary>
		internal static INotificationToken NoRecItemsNoti { get; private set; }
		internal static INotificationToken ExcessiveRecItemsNoti { get; private set; }
		internal static INotificationToken NonMergedKeySequNoti { get; private set; }
		internal static INotificationToken UnreadableKeySequNoti { get; private set; }
		internal static INotificationToken DisabledRecItemsNoti { get; private set; }
		internal static INotificationToken RecWithoutRepoNoti { get; private set; }
		internal static INotificationToken RecommendWaitForActionNoti { get; private set; }
		internal static INotificationToken AbsoluteStartPathNoti { get; private set; }
		internal static INotificationToken NamedStartPathNoti { get; private set; }
		internal static INotificationToken InconsistentMouseClickNoti { get; private set; }

		/// <summary>
		/// Test-suite notifications: each popup for these is built with the test-suite template.
		/// </summary>
		internal static INotificationToken TestSuiteComplexNoti { get; private set; }
		internal static INotificationToken DefaultDataSourceNoti { get; private set; }
		internal static INotificationToken SuggestDescriptionNoti { get; private set; }
		internal static INotificationToken SuggestRunConfigNoti { get; private set; }
		internal static INotificationToken EmptyTestContainersNoti { get; private set; }
		internal static INotificationToken SuggestSetupTeardownNoti { get; private set; }

		/// <summary>
		/// Repository-related notifications; LongTimeoutDuration and VariableInRootedFolder use the
		/// repository template, while SuggestEnsureVisible uses the recording template.
		/// </summary>
		internal static INotificationToken LongTimeoutDurationNoti { get; private set; }
		internal static INotificationToken VariableInRootedFolderNoti { get; private set; }
		internal static INotificationToken SuggestEnsureVisibleNoti { get; private set; }

		/// <summary>
		/// Registers each notification in turn and stores the token nsv.Register returns; calling
		/// it again replaces every stored token with the result of the new registration.
		/// </summary>
		internal static void RegisterNotifications(INotificationsService nsv)
		{
			// Runs before any Register call, because each registration below passes
			// RxNotificationGroups.RxCoachGroup as its group.
			RxNotificationGroups.RegisterRxCoachGroup(nsv);

			// Every registration follows the same pattern: the builder gets a Guid, a name and a
			// details string, and DisplayAs attaches a popup whose HTML is created when the
			// display lambda runs.
			NoRecItemsNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						NoRecItemsNotiGuid,
						RxNotificationResources.RxCoachNotification_NoRecItemsNotiName,
						RxNotificationResources.RxCoachNotification_NoRecItemsNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											RxNotificationResources.RxCoachNotification_NoRecItemsNotiPopup))));

			// The name and the popup both format RecordingCoach.NumberOfAllowedActions into their
			// "1A" resource strings, so the limit shown to the user is read from RecordingCoach
			// rather than written into the resources.
			ExcessiveRecItemsNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						ExcessiveRecItemsNotiGuid,
						string.Format(RxNotificationResources.RxCoachNotification_ExcessiveRecItemsNotiName1A, RecordingCoach.NumberOfAllowedActions),
						RxNotificationResources.RxCoachNotification_ExcessiveRecItemsNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											string.Format(RxNotificationResources.RxCoachNotification_ExcessiveRecItemsNotiPopup1A, RecordingCoach.NumberOfAllowedActions))
										)));

			NonMergedKeySequNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						NonMergedKeySequNotiGuid,
						RxNotificationResources.RxCoachNotification_NonMergedKeySequNotiName,
						RxNotificationResources.RxCoachNotification_NonMergedKeySequNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											RxNotificationResources.RxCoachNotification_NonMergedKeySequNotiPopup))));

			// The popup resource takes one argument, the absolute URL of the actions-list help
			// topic, so the message can link to that page.
			UnreadableKeySequNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						UnreadableKeySequNotiGuid,
						RxNotificationResources.RxCoachNotification_UnreadableKeySequNotiName,
						RxNotificationResources.RxCoachNotification_UnreadableKeySequNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											string.Format(RxNotificationResources.RxCoachNotification_UnreadableKeySequNotiPopup1A, HelpKeywords.RanorexActionsList.AbsoluteUrl))
										)));

			DisabledRecItemsNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						DisabledRecItemsNotiGuid,
						RxNotificationResources.RxCoachNotification_DisabledRecItemsNotiName,
						RxNotificationResources.RxCoachNotification_DisabledRecItemsNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											RxNotificationResources.RxCoachNotification_DisabledRecItemsNotiPopup))));

			RecWithoutRepoNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						RecWithoutRepoNotiGuid,
						RxNotificationResources.RxCoachNotification_RecWithoutRepoNotiName,
						RxNotificationResources.RxCoachNotification_RecWithoutRepoNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											RxNotificationResources.RxCoachNotification_RecWithoutRepoNotiPopup))));

			// Formats the same actions-list help URL into its popup as UnreadableKeySequNoti does;
			// only the popup text is formatted, not the name or details.
			RecommendWaitForActionNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						RecommendWaitForActionNotiGuid,
						RxNotificationResources.RxCoachNotification_RecommendWaitForActionNotiName,
						RxNotificationResources.RxCoachNotification_RecommendWaitForActionNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											string.Format(RxNotificationResources.RxCoachNotification_RecommendWaitForActionNotiPopup1A, HelpKeywords.RanorexActionsList.AbsoluteUrl)))));

			// A plain text popup: the resource string goes into the recording template unchanged.
			AbsoluteStartPathNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						AbsoluteStartPathNotiGuid,
						RxNotificationResources.RxCoachNotification_AbsoluteStartPathNotiName,
						RxNotificationResources.RxCoachNotification_AbsoluteStartPathNotiDetails).DisplayAs(
						d =>
							d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											RxNotificationResources.RxCoachNotification_AbsoluteStartPathNotiPopup))));

			NamedStartPathNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						NamedStartPathNotiGuid,
						RxNotificationResources.RxCoachNotification_NamedStartPathNotiName,
						RxNotificationResources.RxCoachNotification_NamedStartPathNotiDetails)
						.DisplayAs(d =>
							d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											RxNotificationResources.RxCoachNotification_NamedStartPathNotiPopup))));

			// The help URL is passed as the single argument of the "1A" popup resource; the name
			// and details are used as stored.
			InconsistentMouseClickNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
				b.NewNotification(
					InconsistentMouseClickNotiGuid,
					RxNotificationResources.RxCoachNotification_InconsistentMouseClickNotiName,
					RxNotificationResources.RxCoachNotification_InconsistentMouseClickNotiDetails)
					.DisplayAs(
						d =>
							d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											string.Format(RxNotificationResources.RxCoachNotification_InconsistentMouseClickNotiPopup1A,
											HelpKeywords.RanorexActionsList.AbsoluteUrl)))));

			// The Guid field for this entry is TestSuiteComplexGuid, without the "Noti" part of
			// the property name. Its popup is formatted with the literal 2 rather than a value
			// read from another class.
			TestSuiteComplexNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						TestSuiteComplexGuid,
						RxNotificationResources.RxCoachNotification_TestSuiteComplexNotiName,
						RxNotificationResources.RxCoachNotification_TestSuiteComplexNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateTestSuiteNotificationHtml(
											string.Format(RxNotificationResources.RxCoachNotification_TestSuiteComplexNotiPopup1A, 2)))));

			// From here on the popups use the test-suite template instead of the recording one.
			DefaultDataSourceNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						DefaultDataSourceGuid,
						RxNotificationResources.RxCoachNotification_DefaultDataSourceNotiName,
						RxNotificationResources.RxCoachNotification_DefaultDataSourceNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateTestSuiteNotificationHtml(
											RxNotificationResources.RxCoachNotification_DefaultDataSourceNotiPopup))));
			// Unformatted popup text placed in the test-suite template.
			SuggestDescriptionNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						SuggestDescriptionGuid,
						RxNotificationResources.RxCoachNotification_SuggestDescriptionNotiName,
						RxNotificationResources.RxCoachNotification_SuggestDescriptionNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateTestSuiteNotificationHtml(
											RxNotificationResources.RxCoachNotification_SuggestDescriptionNotiPopup))));

			// The popup links to the help topic on running tests, formatted in as the single
			// argument.
			SuggestRunConfigNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						SuggestRunConfigGuid,
						RxNotificationResources.RxCoachNotification_SuggestRunConfigNotiName,
						RxNotificationResources.RxCoachNotification_SuggestRunConfigNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateTestSuiteNotificationHtml(
											string.Format(RxNotificationResources.RxCoachNotification_SuggestRunConfigNotiPopup1A, HelpKeywords.RanorexTestSuiteRunningTests.AbsoluteUrl)))));
			// The Guid field and resource names here use the singular "EmptyTestContainer", while
			// the property is EmptyTestContainersNoti.
			EmptyTestContainersNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						EmptyTestContainerGuid,
						RxNotificationResources.RxCoachNotification_EmptyTestContainerNotiName,
						RxNotificationResources.RxCoachNotification_EmptyTestContainerNotiDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateTestSuiteNotificationHtml(
											RxNotificationResources.RxCoachNotification_EmptyTestContainerNotiPopup))));
			// The popup receives the test-suite structure help URL as its single argument.
			SuggestSetupTeardownNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						SuggestSetupTeardownGuid,
						RxNotificationResources.RxCoachNotification_SuggestSetupTeardownName,
						RxNotificationResources.RxCoachNotification_SuggestSetupTeardownDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateTestSuiteNotificationHtml(
											string.Format(RxNotificationResources.RxCoachNotification_SuggestSetupTeardownNotiPopup1A, HelpKeywords.RanorexTestSuiteStructure.AbsoluteUrl)))));

			// The name takes two arguments, RepositoryCoach.SearchTimeoutLowerLimit and
			// SearchTimeoutUpperLimit. The popup takes three: those same two limits followed by
			// the repository-items help URL, matching the "3A" suffix of its resource.
			LongTimeoutDurationNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						LongTimeoutDurationGuid,
						string.Format(RxNotificationResources.RxCoachNotification_LongTimeoutDurationName2A, RepositoryCoach.SearchTimeoutLowerLimit, RepositoryCoach.SearchTimeoutUpperLimit),
						RxNotificationResources.RxCoachNotification_LongTimeoutDurationDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateRepositoryNotificationHtml(
											string.Format(RxNotificationResources.RxCoachNotification_LongTimeoutDurationNotiPopup3A, RepositoryCoach.SearchTimeoutLowerLimit, RepositoryCoach.SearchTimeoutUpperLimit, HelpKeywords.RanorexRepositoryRepoItems.AbsoluteUrl)))));
			// Unformatted popup text placed in the repository template.
			VariableInRootedFolderNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						VariableInRootedFolderGuid,
						RxNotificationResources.RxCoachNotification_VariableInRootedFolderName,
						RxNotificationResources.RxCoachNotification_VariableInRootedFolderDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateRepositoryNotificationHtml(
											RxNotificationResources.RxCoachNotification_VariableInRootedFolderNotiPopup))));
			// The popup's "2A" resource receives two URLs, first the actions-list topic and then
			// the repository-items topic, and the result is placed in the recording template.
			SuggestEnsureVisibleNoti = nsv.Register(
				RxNotificationGroups.RxCoachGroup,
				b =>
					b.NewNotification(
						SuggestEnsureVisibleGuid,
						RxNotificationResources.RxCoachNotification_SuggestEnsureVisibleName,
						RxNotificationResources.RxCoachNotification_SuggestEnsureVisibleDetails)
						.DisplayAs(
							d =>
								d.Notification()
									.ShowingPopup(
										CreateRecordingNotificationHtml(
											string.Format(RxNotificationResources.RxCoachNotification_SuggestEnsureVisibleNotiPopup2A, HelpKeywords.RanorexActionsList.AbsoluteUrl, HelpKeywords.RanorexRepositoryRepoItems.AbsoluteUrl)))));

		}
		/// <summary>
		/// Builds popup HTML from the recording template. It replaces every {THEME} with the
		/// lowercased name of the current IDE theme and then every {MESSAGE} with the message.
		/// Because the theme is substituted first, a "{THEME}" inside the message is left as it is.
		/// ToLowerInvariant gives the same result in every culture, so a theme named "Dark" becomes
		/// "dark" even under a locale with special casing rules.
		/// </summary>
		private static string CreateRecordingNotificationHtml(string message)
		{
			return RxNotificationResources.RxCoachNotificationHtmlTemplate_Recording
				.Replace(ThemeKeywordInResources, Ide.GetTheme().Name.ToLowerInvariant())
				.Replace(MessageKeywordInResources, message);
		}

		/// <summary>
		/// Same substitution as CreateRecordingNotificationHtml, but applied to the test-suite
		/// template.
		/// </summary>
		private static string CreateTestSuiteNotificationHtml(string message)
		{
			return RxNotificationResources.RxCoachNotificationHtmlTemplate_TestSuite
				.Replace(ThemeKeywordInResources, Ide.GetTheme().Name.ToLowerInvariant())
				.Replace(MessageKeywordInResources, message);
		}

		/// <summary>
		/// Same substitution again, applied to the repository template; the theme is read from Ide
		/// at each call, not cached.
		/// </summary>
		private static string CreateRepositoryNotificationHtml(string message)
		{
			return RxNotificationResources.RxCoachNotificationHtmlTemplate_Repository
				.Replace(ThemeKeywordInResources, Ide.GetTheme().Name.ToLowerInvariant())
				.Replace(MessageKeywordInResources, message);
		}

		/// <summary>
		/// Placeholder that each template must contain for the message to appear; String.Replace
		/// replaces every occurrence, and a template without it is returned with no message.
		/// </summary>
		static readonly string MessageKeywordInResources = "{MESSAGE}";
		/// <summary>
		/// Placeholder for the theme name; each Create…Html helper substitutes it before the
		/// message. These static fields are initialized before the class's methods can read them,
		/// even though they are declared below those methods.
		/// </summary>
		static readonly string ThemeKeywordInResources = "{THEME}";

		#region Guids

		/// <summary>
		/// Fixed identifiers handed to NewNotification; the Guid, not the property name, is what
		/// the service receives as each notification's identifier, so each entry must stay
		/// distinct.
		/// </summary>
		static readonly System.Guid UnreadableKeySequNotiGuid = new System.Guid("C42AFFB0-CDB0-424E-AFDF-EEE94276C13B");
		static readonly System.Guid NonMergedKeySequNotiGuid = new System.Guid("8A8897A2-7F7F-476C-B7EE-223DCD2C34EB");
		static readonly System.Guid ExcessiveRecItemsNotiGuid = new System.Guid("D2D9F1A6-F655-46E5-BD07-17484D3CFAD0");
		static readonly System.Guid NoRecItemsNotiGuid = new System.Guid("2AFDD888-BB55-4C8B-883D-8F34644EAE84");
		static readonly System.Guid InconsistentMouseClickNotiGuid = new System.Guid("79DA302C-6588-4857-90DA-7CC2F16AD628");
		static readonly System.Guid NamedStartPathNotiGuid = new System.Guid("A871A86F-8475-4C32-9DBF-B76DE459F721");
		static readonly System.Guid AbsoluteStartPathNotiGuid = new System.Guid("395957DC-D957-4A7F-8C6C-59F116231EE9");
		static readonly System.Guid RecommendWaitForActionNotiGuid = new System.Guid("41D6FAC9-38D3-4C43-8713-209557C354AF");
		static readonly System.Guid RecWithoutRepoNotiGuid = new System.Guid("77793F53-CBDC-48D1-B7EE-45ADCD57A494");
		static readonly System.Guid DisabledRecItemsNotiGuid = new System.Guid("C11238B1-4C92-4795-83AB-6A464FF0F47B");

		/// <summary>
		/// Identifiers for the test-suite notifications registered with
		/// CreateTestSuiteNotificationHtml popups.
		/// </summary>
		static readonly System.Guid TestSuiteComplexGuid = new System.Guid("D1A89882-2753-4E46-8982-7EF86B03B83E");
		static readonly System.Guid DefaultDataSourceGuid = new System.Guid("EB6A3A6B-7314-4102-9A5C-8627E59AC8EA");
		static readonly System.Guid SuggestDescriptionGuid = new System.Guid("B9818906-0430-42B6-9923-A8DAEF546B13");
		static readonly System.Guid SuggestRunConfigGuid = new System.Guid("DB9B8916-5149-4D27-8305-A70CC046EF49");
		static readonly System.Guid EmptyTestContainerGuid = new System.Guid("344DA77E-2CB8-44CF-938E-5A0A3CE667B7");
		static readonly System.Guid SuggestSetupTeardownGuid = new System.Guid("C487AAE9-76A5-4152-85F6-0A32D76AB444");

		/// <summary>
		/// Identifiers for the repository-related notifications, including SuggestEnsureVisible
		/// even though its popup uses the recording template.
		/// </summary>
		static readonly System.Guid LongTimeoutDurationGuid = new System.Guid("71D0CDA7-B2C4-47D9-93A4-B23345D871A4");
		static readonly System.Guid VariableInRootedFolderGuid = new System.Guid("7C8402D1-0147-4D6A-9D60-007D866FD669");
		static readonly System.Guid SuggestEnsureVisibleGuid = new System.Guid("BB0765A4-40EC-44FE-A0BD-3C0C9F930B20");
		#endregion
	}
}
