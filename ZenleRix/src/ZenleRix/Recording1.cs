using System;
using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Testing;

namespace ZenleRix{
/// <summary>
/// The recording class.
/// </summary>
[TestModule("c9281e82-1591-4a03-a36e-5a6856e85527", ModuleType.Recording, 1)]
public class Recording1 : ITestModule
{
	/// <summary>
	/// Holds the shared repository instance.
	/// </summary>
	public static ZenleRixRepository repo = ZenleRixRepository.Instance;

	private static Recording1 instance = new Recording1();

	/// <summary>
	/// Constructs a new instance.
	/// </summary>
	public Recording1()
	{
		// Do not delete - a parameterless constructor is required!
	}

	/// <summary>
	/// Gets an instance of the Recording1 class.
	/// </summary>
	public static Recording1 Instance
	{
		get { return instance; }
	}
	
	/// <summary>
	/// Starts the replay of the static recording <see cref="Instance"/>.
	/// </summary>
	[GeneratedCode("Ranorex", "6.1")]
	public static void Start()
	{
		TestModuleRunner.Run(Instance);
	}

	/// <summary>
	/// Performs the playback of actions in this recording.
	/// </summary>
	[GeneratedCode("Ranorex", "6.1")]
	void ITestModule.Run()
	{
		Mouse.DefaultMoveTime = 500;
		Keyboard.DefaultKeyPressTime = 100;
		Delay.SpeedFactor = 1.00;

		Init();

		Report.Log(ReportLevel.Info, "Validation", "Validating AttributeEqual (Visible='True') on item 'Popups.DiskSpaceInfo'.", repo.Popups.DiskSpaceInfo.SelfInfo, new RecordItemIndex(0));
		Validate.Attribute(repo.Popups.DiskSpaceInfo.SelfInfo, "Visible", "True");
		Delay.Milliseconds(0);

		Report.Log(ReportLevel.Info, "Validation", "Validating Exists on item 'Popups.DiskSpaceInfo'.", repo.Popups.DiskSpaceInfo.SelfInfo, new RecordItemIndex(1));
		Validate.Exists(repo.Popups.DiskSpaceInfo.SelfInfo);
		Delay.Milliseconds(10000);

		Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Click item 'SetupGCore.Accept' at Center.", repo.SetupSelroLix.AcceptInfo, new RecordItemIndex(2));
		repo.SetupSelroLix.Accept.Click();
		Delay.Milliseconds(500);

		Report.Log(ReportLevel.Info, "Validation", "Validating AttributeEqual (CheckState='Checked') on item 'SetupGCore.CreateADesktopIcon'.", repo.SetupSelroLix.CreateADesktopIconInfo, new RecordItemIndex(3));
		Validate.Attribute(repo.SetupSelroLix.CreateADesktopIconInfo, "CheckState", "Checked");
		Delay.Milliseconds(0);

		Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Click item 'SetupGCore.CreateADesktopIcon' at Center.", repo.SetupSelroLix.CreateADesktopIconInfo, new RecordItemIndex(4));
		repo.SetupSelroLix.CreateADesktopIcon.Click();
		Delay.Milliseconds(500);

		Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Click item 'SetupGCore.Install' at Center.", repo.SetupSelroLix.InstallInfo, new RecordItemIndex(5));
		repo.SetupSelroLix.Install.Click();
		Delay.Milliseconds(500);

		Report.Log(ReportLevel.Info, "Validation", "Validating AttributeEqual (Checked='True') on item 'SetupGCore.YesRestart'.", repo.SetupSelroLix.YesRestartInfo, new RecordItemIndex(6));
		Validate.Attribute(repo.SetupSelroLix.YesRestartInfo, "Checked", "True");
		Delay.Milliseconds(0);

		Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Move item 'SetupGCore.NoRestart' at Center.", repo.SetupSelroLix.NoRestartInfo, new RecordItemIndex(7));
		repo.SetupSelroLix.NoRestart.MoveTo();
		Delay.Milliseconds(500);

		Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Click item 'SetupGCore.NoRestart' at Center.", repo.SetupSelroLix.NoRestartInfo, new RecordItemIndex(8));
		repo.SetupSelroLix.NoRestart.Click();
		Delay.Milliseconds(500);

		Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Click item 'SetupGCore.Finish' at Center.", repo.SetupSelroLix.FinishInfo, new RecordItemIndex(9));
		repo.SetupSelroLix.Finish.Click();
		Delay.Milliseconds(500);
	}
	
	void Init()
	{
	}
}
}
