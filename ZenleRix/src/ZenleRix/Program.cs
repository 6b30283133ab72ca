using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace ZenleRix
{
    /// <summary>
    /// The repository root folder.
    /// </summary>
    [RepositoryFolder("3dbb3b3c-d29b-4492-b955-11395239b627")]
    [GeneratedCode("Ranorex", "6.1")]
    public class ZenleRixRepository : RepoGenBaseFolder
    {
        static ZenleRixRepository instance = new ZenleRixRepository();
        
        /// <summary>
        /// Gets the singleton class instance representing the Ranorex repository.
        /// </summary>
        [RepositoryFolder("3dbb3b3c-d29b-4492-b955-11395239b627")]
        public static ZenleRixRepository Instance
        {
            get { return instance; }
        }
        
        #pragma warning disable 0169
        #pragma warning disable 0414
        ZenleRixRepositoryFolders.ListAppFolder _list;
        ZenleRixRepositoryFolders.WizardFormAppFolder _wizardform;
        ZenleRixRepositoryFolders.SetupSelroLixAppFolder _setupgcore;
        ZenleRixRepositoryFolders.SetupAppFolder _setup;
        ZenleRixRepositoryFolders.PopupsFolder _popups;
        
        #pragma warning restore 0169
        #pragma warning restore 0414
        #region Constructor
        
        /// <summary>
        /// Class to access the repository.
        /// </summary>
        /// <remarks>
        /// Do not create instances of this class directly. Use the <see cref="Instance"/> property.
        /// </remarks>
        public ZenleRixRepository() :
            base("ZenleRixRepository", "/", null, 0, false, "3dbb3b3c-d29b-4492-b955-11395239b627", ".\\RepositoryImages\\ZenleRixRepository3dbb3b3c.rximgres")
        {
            _list = new ZenleRixRepositoryFolders.ListAppFolder(this);
            _wizardform = new ZenleRixRepositoryFolders.WizardFormAppFolder(this);
            _setupgcore = new ZenleRixRepositoryFolders.SetupSelroLixAppFolder(this);
            _setup = new ZenleRixRepositoryFolders.SetupAppFolder(this);
            _popups = new ZenleRixRepositoryFolders.PopupsFolder(this);
        }
        #endregion

        #region Variables

        /// <summary>
        ///  Gets a value with the information about this repository item.
        /// </summary>
        [RepositoryItemInfo("3dbb3b3c-d29b-4492-b955-11395239b627")]
        public virtual RepoItemInfo SelfInfo
        {
            get
            {
                return _selfInfo;
            }
        }
        
        /// <summary>
        /// Gets the List folder.
        /// </summary>
        [RepositoryFolder("446e1584-fe5d-4570-b58c-2eb0dc076cd1")]
        public virtual ZenleRixRepositoryFolders.ListAppFolder List
        {
            get { return _list; }
        }

        /// <summary>
        /// Gets the WizardForm folder.
        /// </summary>
        [RepositoryFolder("e5b6a695-acec-45a8-8eef-64d6adb382b0")]
        public virtual ZenleRixRepositoryFolders.WizardFormAppFolder WizardForm
        {
            get { return _wizardform; }
        }

        /// <summary>
        /// Gets the SetupSelroLix folder.
        /// </summary>
        [RepositoryFolder("42417146-816a-4dd0-a95e-abb6929b707d")]
        public virtual ZenleRixRepositoryFolders.SetupSelroLixAppFolder SetupSelroLix
        {
            get { return _setupgcore; }
        }

        /// <summary>
        /// Gets the Setup folder.
        /// </summary>
        [RepositoryFolder("fe597a8e-6c09-4e1b-8970-806bb121a1f3")]
        public virtual ZenleRixRepositoryFolders.SetupAppFolder Setup
        {
            get { return _setup; }
        }

        /// <summary>
        /// Gets the Popups folder.
        /// </summary>
        [RepositoryFolder("fe70ce87-6518-4a77-9f0e-557646f14861")]
        public virtual ZenleRixRepositoryFolders.PopupsFolder Popups
        {
            get { return _popups; }
        }
        #endregion
    }

    /// <summary>
    /// Inner folder classes.
    /// </summary>
    [GeneratedCode("Ranorex", "6.1")]
    public class ZenleRixRepositoryFolders
    {
        /// <summary>
        /// Describes the folder List.
        /// </summary>
        [RepositoryFolder("446e1584-fe5d-4570-b58c-2eb0dc076cd1")]
        public class ListAppFolder : RepoGenBaseFolder
        {
            #region Constructor
            
            /// <summary>
            /// Creates a new List folder.
            /// </summary>
            public ListAppFolder(RepoGenBaseFolder parentFolder) :
                base("List", "/list", parentFolder, 30000, null, false, "446e1584-fe5d-4570-b58c-2eb0dc076cd1", "")
            {
            }
            #endregion

            #region Variables

            /// <summary>
            /// Gets the Self item.
            /// </summary>
            [RepositoryItem("446e1584-fe5d-4570-b58c-2eb0dc076cd1")]
            public virtual Ranorex.List Self
            {
                get
                {
                    return _selfInfo.CreateAdapter<Ranorex.List>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about this repository item.
            /// </summary>
            [RepositoryItemInfo("446e1584-fe5d-4570-b58c-2eb0dc076cd1")]
            public virtual RepoItemInfo SelfInfo
            {
                get
                {
                    return _selfInfo;
                }
            }

            #endregion
        }

        /// <summary>
        /// Describes the folder WizardForm.
        /// </summary>
        [RepositoryFolder("e5b6a695-acec-45a8-8eef-64d6adb382b0")]
        public class WizardFormAppFolder : RepoGenBaseFolder
        {
            RepoItemInfo _comboboxinstallationtypeInfo;

            #region Constructor
            
            /// <summary>
            /// Creates a new WizardForm folder.
            /// </summary>
            public WizardFormAppFolder(RepoGenBaseFolder parentFolder) :
                base("WizardForm", "/form[@controlname='WizardForm']", parentFolder, 30000, null, false, "e5b6a695-acec-45a8-8eef-64d6adb382b0", "")
            {
            _comboboxinstallationtypeInfo = new RepoItemInfo(this, "ComboboxInstallationType", "element[@controlname='OuterNotebook']//element[@controlname='TypesCombo']/combobox[@accessiblename~'^Select\\ the\\ components\\ you']", 30000, null, "40323065-dd6f-4785-8f02-478320bbfa20");
            }
            #endregion

            #region Variables

            /// <summary>
            /// Gets the Self item.
            /// </summary>
            [RepositoryItem("e5b6a695-acec-45a8-8eef-64d6adb382b0")]
            public virtual Ranorex.Form Self
            {
                get
                {
                    return _selfInfo.CreateAdapter<Ranorex.Form>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about this repository item.
            /// </summary>
            [RepositoryItemInfo("e5b6a695-acec-45a8-8eef-64d6adb382b0")]
            public virtual RepoItemInfo SelfInfo
            {
                get
                {
                    return _selfInfo;
                }
            }

            /// <summary>
            /// Gets the 'ComboboxInstallationType' item.
            /// </summary>
            [RepositoryItem("40323065-dd6f-4785-8f02-478320bbfa20")]
            public virtual Ranorex.ComboBox ComboboxInstallationType
            {
                get
                {
                    return _comboboxinstallationtypeInfo.CreateAdapter<Ranorex.ComboBox>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about the 'ComboboxInstallationType' item.
            /// </summary>
            [RepositoryItemInfo("40323065-dd6f-4785-8f02-478320bbfa20")]
            public virtual RepoItemInfo ComboboxInstallationTypeInfo
            {
                get
                {
                    return _comboboxinstallationtypeInfo;
                }
            }
            
            #endregion
        }

        /// <summary>
        /// Describes the folder SetupSelroLix.
        /// </summary>
        [RepositoryFolder("42417146-816a-4dd0-a95e-abb6929b707d")]
        public class SetupSelroLixAppFolder : RepoGenBaseFolder
        {
            RepoItemInfo _acceptInfo;
            RepoItemInfo _nextInfo;
            RepoItemInfo _createadesktopiconInfo;
            RepoItemInfo _installInfo;
            RepoItemInfo _yesrestartInfo;
            RepoItemInfo _norestartInfo;
            RepoItemInfo _finishInfo;

            #region Constructor
            
            /// <summary>
            /// Creates a new SetupSelroLix folder.
            /// </summary>
            public SetupSelroLixAppFolder(RepoGenBaseFolder parentFolder) :
                base("SetupSelroLix", "/form[@title='Setup - G-Core']", parentFolder, 30000, null, false, "42417146-816a-4dd0-a95e-abb6929b707d", "")
            {
            _acceptInfo = new RepoItemInfo(this, "Accept", "element[@class='TNewNotebook']/?/?/element[@class='TNewNotebook']/element[@instance='0']/element[3]/radiobutton[@accessiblename='I accept the agreement']", 30000, null, "01d661f4-84bf-4a1f-9196-ad896656ae74");
            _nextInfo = new RepoItemInfo(this, "Next", "?/?/button[@accessiblename='Next >']", 30000, null, "51a43f84-68c1-4469-a0e8-37db7ede7cb3");
            _createadesktopiconInfo = new RepoItemInfo(this, "CreateADesktopIcon", "element[@class='TNewNotebook']/?/?/element[@class='TNewNotebook']/element[@instance='0']/?/?/tree[@accessiblename~'^Select\\ the\\ additional\\ tas']/checkbox[@accessiblename='Create a &desktop icon']", 30000, null, "5f1f94e3-1bf7-4b53-9287-b80476719477");
            _installInfo = new RepoItemInfo(this, "Install", "?/?/button[@accessiblename='Install']", 30000, null, "af13a49e-fe93-4012-b97c-0982aa5f5263");
            _yesrestartInfo = new RepoItemInfo(this, "YesRestart", "element[@class='TNewNotebook']//radiobutton[@accessiblename~'^Yes,\\ restart\\ the\\ computer']", 30000, null, "8f623a9f-ea6e-4816-91e9-d439799f4147");
            _norestartInfo = new RepoItemInfo(this, "NoRestart", "element[@class='TNewNotebook']//radiobutton[@accessiblename~'^No,\\ I\\ will\\ restart\\ the\\ co']", 30000, null, "f749c408-185f-47a4-9090-f7774fcd64e7");
            _finishInfo = new RepoItemInfo(this, "Finish", "?/?/button[@accessiblename='Finish']", 30000, null, "ed81e839-fbf3-4b2a-9900-3a6668cec2a7");
            }
            #endregion

            #region Variables

            /// <summary>
            /// Gets the Self item.
            /// </summary>
            [RepositoryItem("42417146-816a-4dd0-a95e-abb6929b707d")]
            public virtual Ranorex.Form Self
            {
                get
                {
                    return _selfInfo.CreateAdapter<Ranorex.Form>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about this repository item.
            /// </summary>
            [RepositoryItemInfo("42417146-816a-4dd0-a95e-abb6929b707d")]
            public virtual RepoItemInfo SelfInfo
            {
                get
                {
                    return _selfInfo;
                }
            }

            /// <summary>
            /// Gets the 'Accept' item.
            /// </summary>
            [RepositoryItem("01d661f4-84bf-4a1f-9196-ad896656ae74")]
            public virtual Ranorex.RadioButton Accept
            {
                get
                {
                    return _acceptInfo.CreateAdapter<Ranorex.RadioButton>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about the 'Accept' item.
            /// </summary>
            [RepositoryItemInfo("01d661f4-84bf-4a1f-9196-ad896656ae74")]
            public virtual RepoItemInfo AcceptInfo
            {
                get
                {
                    return _acceptInfo;
                }
            }

            /// <summary>
            /// Gets the 'Next' item.
            /// </summary>
            [RepositoryItem("51a43f84-68c1-4469-a0e8-37db7ede7cb3")]
            public virtual Ranorex.Button Next
            {
                get
                {
                    return _nextInfo.CreateAdapter<Ranorex.Button>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about the 'Next' item.
            /// </summary>
            [RepositoryItemInfo("51a43f84-68c1-4469-a0e8-37db7ede7cb3")]
            public virtual RepoItemInfo NextInfo
            {
                get
                {
                    return _nextInfo;
                }
            }

            /// <summary>
            /// Gets the 'CreateADesktopIcon' item.
            /// </summary>
            [RepositoryItem("5f1f94e3-1bf7-4b53-9287-b80476719477")]
            public virtual Ranorex.CheckBox CreateADesktopIcon
            {
                get
                {
                    return _createadesktopiconInfo.CreateAdapter<Ranorex.CheckBox>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about the 'CreateADesktopIcon' item.
            /// </summary>
            [RepositoryItemInfo("5f1f94e3-1bf7-4b53-9287-b80476719477")]
            public virtual RepoItemInfo CreateADesktopIconInfo
            {
                get
                {
                    return _createadesktopiconInfo;
                }
            }

            /// <summary>
            /// Gets the 'Install' item.
            /// </summary>
            [RepositoryItem("af13a49e-fe93-4012-b97c-0982aa5f5263")]
            public virtual Ranorex.Button Install
            {
                get
                {
                    return _installInfo.CreateAdapter<Ranorex.Button>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about the 'Install' item.
            /// </summary>
            [RepositoryItemInfo("af13a49e-fe93-4012-b97c-0982aa5f5263")]
            public virtual RepoItemInfo InstallInfo
            {
                get
                {
                    return _installInfo;
                }
            }

            /// <summary>
            /// Gets the 'YesRestart' item.
            /// </summary>
            [RepositoryItem("8f623a9f-ea6e-4816-91e9-d439799f4147")]
            public virtual Ranorex.RadioButton YesRestart
            {
                get
                {
                    return _yesrestartInfo.CreateAdapter<Ranorex.RadioButton>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about the 'YesRestart' item.
            /// </summary>
            [RepositoryItemInfo("8f623a9f-ea6e-4816-91e9-d439799f4147")]
            public virtual RepoItemInfo YesRestartInfo
            {
                get
                {
                    return _yesrestartInfo;
                }
            }

            /// <summary>
            /// Gets the 'NoRestart' item.
            /// </summary>
            [RepositoryItem("f749c408-185f-47a4-9090-f7774fcd64e7")]
            public virtual Ranorex.RadioButton NoRestart
            {
                get
                {
                    return _norestartInfo.CreateAdapter<Ranorex.RadioButton>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about the 'NoRestart' item.
            /// </summary>
            [RepositoryItemInfo("f749c408-185f-47a4-9090-f7774fcd64e7")]
            public virtual RepoItemInfo NoRestartInfo
            {
                get
                {
                    return _norestartInfo;
                }
            }

            /// <summary>
            /// Gets the 'Finish' item.
            /// </summary>
            [RepositoryItem("ed81e839-fbf3-4b2a-9900-3a6668cec2a7")]
            public virtual Ranorex.Button Finish
            {
                get
                {
                    return _finishInfo.CreateAdapter<Ranorex.Button>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about the 'Finish' item.
            /// </summary>
            [RepositoryItemInfo("ed81e839-fbf3-4b2a-9900-3a6668cec2a7")]
            public virtual RepoItemInfo FinishInfo
            {
                get
                {
                    return _finishInfo;
                }
            }
            
            #endregion
        }

        /// <summary>
        /// Describes the folder Setup.
        /// </summary>
        [RepositoryFolder("fe597a8e-6c09-4e1b-8970-806bb121a1f3")]
        public class SetupAppFolder : RepoGenBaseFolder
        {
            RepoItemInfo _text65535Info;

            #region Constructor
            
            /// <summary>
            /// Creates a new Setup folder.
            /// </summary>
            public SetupAppFolder(RepoGenBaseFolder parentFolder) :
                base("Setup", "/form[@processname='G-Core_SAM_installer.tmp' and @class='#32770']", parentFolder, 30000, null, false, "fe597a8e-6c09-4e1b-8970-806bb121a1f3", "")
            {
            _text65535Info = new RepoItemInfo(this, "Text65535", "text[@controlid='65535']", 30000, null, "20d15f16-c2e9-43e9-b7e1-d5e7a42c057f");
            }
            #endregion

            #region Variables

            /// <summary>
            /// Gets the Self item.
            /// </summary>
            [RepositoryItem("fe597a8e-6c09-4e1b-8970-806bb121a1f3")]
            public virtual Ranorex.Form Self
            {
                get
                {
                    return _selfInfo.CreateAdapter<Ranorex.Form>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about this repository item.
            /// </summary>
            [RepositoryItemInfo("fe597a8e-6c09-4e1b-8970-806bb121a1f3")]
            public virtual RepoItemInfo SelfInfo
            {
                get
                {
                    return _selfInfo;
                }
            }

            /// <summary>
            /// Gets the 'Text65535' item.
            /// </summary>
            [RepositoryItem("20d15f16-c2e9-43e9-b7e1-d5e7a42c057f")]
            public virtual Ranorex.Text Text65535
            {
                get
                {
                    return _text65535Info.CreateAdapter<Ranorex.Text>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about the 'Text65535' item.
            /// </summary>
            [RepositoryItemInfo("20d15f16-c2e9-43e9-b7e1-d5e7a42c057f")]
            public virtual RepoItemInfo Text65535Info
            {
                get
                {
                    return _text65535Info;
                }
            }
            
            #endregion
        }

        /// <summary>
        /// Describes the folder Popups.
        /// </summary>
        [RepositoryFolder("fe70ce87-6518-4a77-9f0e-557646f14861")]
        public class PopupsFolder : RepoGenBaseFolder
        {
            DiskSpaceInfoAppFolder _diskspaceinfo;
            NoLicenseInfoAppFolder _nolicenseinfo;

            #region Constructor
            
            /// <summary>
            /// Creates a new Popups folder.
            /// </summary>
            public PopupsFolder(RepoGenBaseFolder parentFolder) :
                base("Popups", "", parentFolder, 0, null, false, "fe70ce87-6518-4a77-9f0e-557646f14861", "")
            {
                _diskspaceinfo = new DiskSpaceInfoAppFolder(this);
                _nolicenseinfo = new NoLicenseInfoAppFolder(this);
            }
            #endregion

            #region Variables

            /// <summary>
            ///  Gets a value with the information about this repository item.
            /// </summary>
            [RepositoryItemInfo("fe70ce87-6518-4a77-9f0e-557646f14861")]
            public virtual RepoItemInfo SelfInfo
            {
                get
                {
                    return _selfInfo;
                }
            }
            
            /// <summary>
            /// Gets the DiskSpaceInfo folder.
            /// </summary>
            [RepositoryFolder("ec3045f5-dbec-44d5-a4bd-6fc12d884347")]
            public virtual DiskSpaceInfoAppFolder DiskSpaceInfo
            {
                get { return _diskspaceinfo; }
            }

            /// <summary>
            /// Gets the NoLicenseInfo folder.
            /// </summary>
            [RepositoryFolder("e0553959-0987-4dd0-9a10-d3f8d224807c")]
            public virtual NoLicenseInfoAppFolder NoLicenseInfo
            {
                get { return _nolicenseinfo; }
            }
            #endregion
        }
        
        /// <summary>
        /// Describes the folder DiskSpaceInfo.
        /// </summary>
        [RepositoryFolder("ec3045f5-dbec-44d5-a4bd-6fc12d884347")]
        public class DiskSpaceInfoAppFolder : RepoGenBaseFolder
        {
            #region Constructor
            
            /// <summary>
            /// Creates a new DiskSpaceInfo folder.
            /// </summary>
            public DiskSpaceInfoAppFolder(RepoGenBaseFolder parentFolder) :
                base("DiskSpaceInfo", "/form[@class='#32770']/text[@controlid='65535']", parentFolder, 30000, null, false, "ec3045f5-dbec-44d5-a4bd-6fc12d884347", "")
            {
            }
            #endregion

            #region Variables

            /// <summary>
            /// Gets the Self item.
            /// </summary>
            [RepositoryItem("ec3045f5-dbec-44d5-a4bd-6fc12d884347")]
            public virtual Ranorex.Text Self
            {
                get
                {
                    return _selfInfo.CreateAdapter<Ranorex.Text>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about this repository item.
            /// </summary>
            [RepositoryItemInfo("ec3045f5-dbec-44d5-a4bd-6fc12d884347")]
            public virtual RepoItemInfo SelfInfo
            {
                get
                {
                    return _selfInfo;
                }
            }

            #endregion
        }

        /// <summary>
        /// Describes the folder NoLicenseInfo.
        /// </summary>
        [RepositoryFolder("e0553959-0987-4dd0-9a10-d3f8d224807c")]
        public class NoLicenseInfoAppFolder : RepoGenBaseFolder
        {
            #region Constructor
            
            /// <summary>
            /// Creates a new NoLicenseInfo folder.
            /// </summary>
            public NoLicenseInfoAppFolder(RepoGenBaseFolder parentFolder) :
                base("NoLicenseInfo", "//text[@controlid='65535']", parentFolder, 30000, null, false, "e0553959-0987-4dd0-9a10-d3f8d224807c", "")
            {
            }
            #endregion

            #region Variables

            /// <summary>
            /// Gets the Self item.
            /// </summary>
            [RepositoryItem("e0553959-0987-4dd0-9a10-d3f8d224807c")]
            public virtual Ranorex.Text Self
            {
                get
                {
                    return _selfInfo.CreateAdapter<Ranorex.Text>(true);
                }
            }

            /// <summary>
            ///  Gets a value with the information about this repository item.
            /// </summary>
            [RepositoryItemInfo("e0553959-0987-4dd0-9a10-d3f8d224807c")]
            public virtual RepoItemInfo SelfInfo
            {
                get
                {
                    return _selfInfo;
                }
            }

            #endregion
        }
    }

    /// <summary>
    /// Entry point that runs the test suite.
    /// </summary>
    internal class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Keyboard.AbortKey = System.Windows.Forms.Keys.Pause;
            int error = 0;

            try
            {
                error = TestSuiteRunner.Run(typeof(Program), System.Environment.CommandLine);
            }
            catch (Exception e)
            {
                Report.Error("Unexpected exception occurred: " + e.ToString());
                error = -1;
            }
            return error;
        }
    }
}
