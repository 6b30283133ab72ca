/*
 * Automates an installer wizard through Ranorex, one page at a time: launch, disk-space check,
 * licence, installation type, desktop icon, install, restart choice and finish. Every method is
 * static and finds controls through the shared repository `repo`. Each method acts on whatever
 * page is showing, so callers must invoke them in page order. selectInstallationType itself runs
 * the licence and both Next steps, and restartComputer always ends with Finish.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using global::System;
using ZenleRix;

namespace FensaVio
{ 
    public class ZenleRix
    {
        
        /// <summary>
        /// Shared singleton repository. Each item property builds a new adapter when read, so each
        /// access searches the live UI again.
        /// </summary>
        public static ZenleRixRepository repo = ZenleRixRepository.Instance;

        public ZenleRix()
        {
        }

        /// <summary>
        /// A null path is reported and throws before anything starts. An empty string is not
        /// checked here and goes straight to RunApplication.
        /// </summary>
        public static void StartInstaller(String InstallerPath)
        { 
            if (InstallerPath == null) 
            { 
              Report.Failure("InstallerPath variable was empty!");
                throw new System.ArgumentNullException();
            }

            Host.Local.RunApplication(InstallerPath);
            Report.Info("Application " + InstallerPath + " was started");
        }

        /// <summary>
        /// Waits up to 10000 ms for a dialog text with control id 65535. Any exception from the
        /// check is swallowed and the flag stays false, so no box found means the wizard continues.
        /// </summary>
        public static void selectInstallationType(String InstallationType)
        {
            var IsInfoboxDisplayed = false;
                      
            try {
                IsInfoboxDisplayed = Validate.Exists(".//form[@class='#32770']/text[@controlid='65535']" , (Duration)10000, "Validating for Diskspace infobox", true);
            } catch { }

            // A shown disk-space box stops the run with a ValidationException, so no later wizard
            // step executes.
            if (IsInfoboxDisplayed == true)
            {
                Report.Info("Not enough space on your hard disk!");
                Report.Info("G-Core Installer has been aborted!");
                throw new Ranorex.ValidationException("Not enough space on your hard disk.");
            }
            
            // Accepts the licence, moves past that page and opens the combobox. It then looks up
            // the list item whose text exactly equals InstallationType.
            if (IsInfoboxDisplayed == false)
            {
                acceptLicenseAgreement();
                ZenleRix.repo.SetupSelroLix.Next.Click();
                Report.Info("Button: " + ZenleRix.repo.SetupSelroLix.Next + " has been clicked."); 
                Delay.Milliseconds(500);

                ZenleRix.repo.WizardForm.ComboboxInstallationType.Click();
                Report.Info("Combobox has been clicked.");
                var InstallType = ZenleRix.repo.WizardForm.ComboboxInstallationType.FindSingle<Ranorex.ListItem>(".//listitem[@text='" + InstallationType + "']");


                // Only these four names are clicked. Any other name is not selected here, but the
                // method still goes on to Next and the Yes prompt.
                switch (InstallationType)
                {
                    case "Full installation":
                        InstallType.Click();
                        Report.Info("InstallationType: " + InstallationType + " has been selected");
                        break;
                    case "Typical installation":
                        InstallType.Click();
                        Report.Info("InstallationType: " + InstallationType + " has been selected");
                        break;
                    case "Client installation":
                        InstallType.Click();
                        Report.Info("InstallationType: " + InstallationType + " has been selected");
                        break;
                    case "Custom installation":
                        InstallType.Click();
                        Report.Info("InstallationType: " + InstallationType + " has been selected");
                        break;

                }
                clickNext();


               // The path starts with //, so it clicks a '&Yes' button in any window. The
               // ampersand matches the accelerator marker in the button text.
               Mouse.Click("//button[@text='&Yes']");
               Report.Info("Clicked on Yes. to proceed installer.");
               Delay.Milliseconds(500);
                
            }

        }

        /// <summary>
        /// The 500 ms pause gives the wizard time to enable Next after the radio button changes.
        /// </summary>
        public static void acceptLicenseAgreement()
        {
            ZenleRix.repo.SetupSelroLix.Accept.Click();
            Report.Info("Button: " + ZenleRix.repo.SetupSelroLix.Accept + " has been clicked.");
            Delay.Milliseconds(500);

        }

        public static void clickNext()
        {
            ZenleRix.repo.SetupSelroLix.Next.Click();
            Report.Info("Button: " + ZenleRix.repo.SetupSelroLix.Next + " has been clicked.");
            Delay.Milliseconds(500);
        }

        /// <summary>
        /// "Checked" only verifies that the checkbox is already ticked. "Unchecked" clicks it once
        /// to toggle it. Any other value does nothing. RecordItemIndex values only label report
        /// entries.
        /// </summary>
        public static void createDesktopIcon(String CheckState)
        {
            if (CheckState == "Checked")
            {
                Report.Log(ReportLevel.Info, "Validation", "Validating AttributeEqual (CheckState='Checked') on item 'SetupSelroLix.CreateADesktopIcon'.", repo.SetupSelroLix.CreateADesktopIconInfo, new RecordItemIndex(3));
                Validate.Attribute(repo.SetupSelroLix.CreateADesktopIconInfo, "CheckState", "Checked");
                Delay.Milliseconds(500);
            }
            else if(CheckState == "Unchecked")
            {
                Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Click item 'SetupSelroLix.CreateADesktopIcon' at Center.", repo.SetupSelroLix.CreateADesktopIconInfo, new RecordItemIndex(4));
                repo.SetupSelroLix.CreateADesktopIcon.Click();
                Delay.Milliseconds(500);
            }
        }

        /// <summary>
        /// Waits 5000 ms after Install, then dismisses the NoLicenseInfo text's dialog with OK if
        /// it exists.
        /// </summary>
        public static void clickInstall()
        {
            Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Click item 'SetupSelroLix.Install' at Center.", repo.SetupSelroLix.InstallInfo, new RecordItemIndex(5));
            repo.SetupSelroLix.Install.Click();
            Delay.Milliseconds(5000);
            if (Validate.Exists(repo.Popups.NoLicenseInfo.SelfInfo, null, true) == true)
                Mouse.Click(".//button[@text='OK']");
        }

        /// <summary>
        /// "Yes restart" only verifies the radio is already checked. "No restart" hovers over its
        /// radio and then clicks it. Any other value goes straight to Finish, which is clicked in
        /// every case.
        /// </summary>
        public static void restartComputer(String Restart)
        {
            if (Restart == "Yes restart")
            {
                Report.Log(ReportLevel.Info, "Validation", "Validating AttributeEqual (Checked='True') on item 'SetupSelroLix.YesRestart'.", repo.SetupSelroLix.YesRestartInfo, new RecordItemIndex(6));
                Validate.Attribute(repo.SetupSelroLix.YesRestartInfo, "Checked", "True");
                Delay.Milliseconds(0);
            } else if (Restart == "No restart")
            {
                
                Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Move item 'SetupSelroLix.NoRestart' at Center.", repo.SetupSelroLix.NoRestartInfo, new RecordItemIndex(7));
                repo.SetupSelroLix.NoRestart.MoveTo();
                Delay.Milliseconds(500);
                Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Click item 'SetupSelroLix.NoRestart' at Center.", repo.SetupSelroLix.NoRestartInfo, new RecordItemIndex(8));
                repo.SetupSelroLix.NoRestart.Click();
                Delay.Milliseconds(500);
            }
            clickFinish();
        }

        /// <summary>
        /// Private because restartComputer is its only caller; it clicks Finish and waits 500 ms.
        /// </summary>
        private static void clickFinish()
        {
            Report.Log(ReportLevel.Info, "Mouse", "Mouse Left Click item 'SetupSelroLix.Finish' at Center.", repo.SetupSelroLix.FinishInfo, new RecordItemIndex(9));
            repo.SetupSelroLix.Finish.Click();
            Delay.Milliseconds(500);
        }

    }
}
