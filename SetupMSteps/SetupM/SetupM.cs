using System;
using System.Collections;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex
{
    /// <summary>
    /// The management server's setup wizard (SetupM.exe): the steps in a StepsContainer, each
    /// followed by the step its result leads to, then the finish step.
    /// </summary>
    public class SetupM : Form
    {
        private readonly LayoutXPButton back_ = new LayoutXPButton();
        private readonly LayoutXPButton next_ = new LayoutXPButton();
        private readonly LayoutXPButton cancel_ = new LayoutXPButton();
        private readonly BaseFrameworkStep[] frames_;
        private int current_;

        /// <summary>
        /// Shows the wizard.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new SetupM());
        }

        /// <summary>
        /// Creates the steps (each after the steps it reads) and their paths.
        /// </summary>
        public SetupM()
        {
            WelcomeStep welcome = new WelcomeStep(TracerFactory.GetTracer(typeof(WelcomeStep)));
            EulaStep eula = new EulaStep();
            RestoreStep restore = new RestoreStep();
            DatabaseCredentialsStep databaseCredentials = new DatabaseCredentialsStep(restore);
            DatabaseTypeStep databaseType = new DatabaseTypeStep(databaseCredentials);
            InstallModeStep installMode = new InstallModeStep(new RestoreModeStep(databaseType), databaseCredentials);
            DestinationStep destination = new DestinationStep(installMode, databaseType);
            DomainCredentialsStep domainCredentials = new DomainCredentialsStep(restore, databaseCredentials, installMode);
            AccessPrivilegesStep accessPrivileges = new AccessPrivilegesStep(restore);
            CommunicationPortStep communicationPort = new CommunicationPortStep(welcome, installMode);
            ScheduledSystemBackupStep scheduledBackup = new ScheduledSystemBackupStep(domainCredentials);
            BackupStep backup = new BackupStep(destination, welcome, installMode);
            SummaryStep summary = new SummaryStep(installMode, restore, destination, domainCredentials, accessPrivileges, communicationPort, databaseType);
            InstallProgressStep progress = new InstallProgressStep(installMode, restore, destination, domainCredentials, communicationPort, backup,
                scheduledBackup, databaseType, welcome, ConfigurationManager.AppSettings[WizardManager.ConfigKeys.availableCultures.ToString()]);

            int next = BaseStep.DefaultResult;
            int install = (int)InstallationMode.Install, cluster = (int)InstallationMode.Cluster, upgrade = (int)InstallationMode.Upgrade;
            int restoreOnOldDB = (int)InstallationMode.BackupRestore_RestoreOnOldDB, restoreOnNewDB = (int)InstallationMode.BackupRestore_RestoreOnNewDB;
            StepsContainer steps = new StepsContainer();
            AddStep_(steps, welcome, install, eula, upgrade, communicationPort);
            AddStep_(steps, eula, next, installMode);
            AddStep_(steps, installMode, install, destination, cluster, destination, restoreOnOldDB, restore, restoreOnNewDB, restore);
            AddStep_(steps, restore, next, destination);
            AddStep_(steps, destination, next, databaseType);
            AddStep_(steps, databaseType, (int)DatabaseTypeStep.DatabaseType.Internal, domainCredentials,
                (int)DatabaseTypeStep.DatabaseType.External_MSSQL, databaseCredentials);
            AddStep_(steps, databaseCredentials, next, domainCredentials);
            AddStep_(steps, domainCredentials, next, accessPrivileges);
            AddStep_(steps, accessPrivileges, next, communicationPort);
            AddStep_(steps, communicationPort, install, scheduledBackup, restoreOnOldDB, scheduledBackup, restoreOnNewDB, scheduledBackup,
                cluster, backup, upgrade, backup);
            AddStep_(steps, scheduledBackup, next, backup);
            AddStep_(steps, backup, next, summary);
            AddStep_(steps, summary, next, progress);
            steps.FirstStep = welcome;

            GenericFinishStep finish = new GenericFinishStep();
            finish.InnerStep = new FinishStep(progress, welcome);
            frames_ = new BaseFrameworkStep[] { steps, finish };

            System.Resources.ResourceManager strings = LocalizationUtils.OpenResource("SetupM.Strings");
            Text = LocalizationUtils.GetString(strings, "SetupM_Title");
            back_.Text = LocalizationUtils.GetString(strings, "SetupM_Back");
            next_.Text = LocalizationUtils.GetString(strings, "StepsContainer_next") + "  >";
            cancel_.Text = LocalizationUtils.GetString(strings, "SetupM_Cancel");
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8) };
            buttons.Controls.AddRange(new Control[] { cancel_, next_, back_ });
            cancel_.Click += delegate { frames_[current_].BeforeExit(); Close(); };
            ClientSize = new Size(648, 572);
            StartPosition = FormStartPosition.CenterScreen;
            foreach (BaseFrameworkStep frame in frames_)
            {
                frame.Dock = DockStyle.Fill;
                frame.Init(next_, back_, cancel_);
                frame.OnNext += delegate { Show_(current_ + 1); };
                frame.OnBack += delegate { Show_(Math.Max(current_ - 1, 0)); };
            }
            Controls.Add(frames_[0]);
            Controls.Add(buttons);
            Shown += delegate { Show_(0); };
        }

        /// <summary>
        /// Adds the step with the steps its results lead to (result, step, result, step...).
        /// </summary>
        private static void AddStep_(StepsContainer steps, BaseStep step, params object[] paths)
        {
            Hashtable conditions = new Hashtable();
            for (int i = 0; i < paths.Length; i += 2)
            {
                conditions[paths[i]] = paths[i + 1];
                ((BaseStep)paths[i + 1]).StepUniqueName = paths[i + 1].GetType().Name;
            }
            step.StepUniqueName = step.GetType().Name;
            steps.AddStep(step, conditions);
        }

        /// <summary>
        /// Shows and activates the framework step of the index; past the last one the wizard closes.
        /// </summary>
        private void Show_(int index)
        {
            if (index >= frames_.Length)
            {
                Close();
                return;
            }
            if (index != current_)
            {
                Controls.Remove(frames_[current_]);
                Controls.Add(frames_[index]);
                frames_[index].BringToFront();
            }
            current_ = index;
            frames_[index].Activate();
        }
    }
}
