/*
 * Runs the update dialog's presenter and its real SoftwareUpdateDialogModel against a
 * SimulatedPhone, a test DataPackageDownload and TestReports. Start queues scripted answers for
 * the dialog questions, builds the model for package 2.0.0 and the current vplPath, and calls
 * HandleSoftwareUpdateDialogViewLoad. The work ends by calling CloseSoftwareUpdateDialog, which
 * sets the Closed event. Tests wait on that event and then inspect the view and the FiRe report.
 * The expected URIs are 46 for a completed flash, 67 for a completed recovery, 321 and 322 for
 * aborted or failed recovery, and 20 when setting the flash programmer path fails.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Nokia.CareSuite.DataPackages;
    using Nokia.CareSuite.PlugIns.DataPackageDownload;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog;
    using Nokia.PhoneSimulator;
    using Nokia.ProductApi.EnergyManagement;
    using Nokia.ProductApi.Firmware;
    using Xunit;

    /// <summary>The update dialog's presenter with its real model, the stand-ins and a test view.</summary>
    public class SoftwareUpdateDialogPresenterTests
    {
        private readonly SimulatedPhone phone = TestFiles.Phone("V 1.0.0\n01-12-26\nRM-788", 0);
        private readonly DataPackageDownload download = new DataPackageDownload();
        private readonly TestReports reports = new TestReports();
        private readonly TestDialogView view = new TestDialogView();
        /// <summary>
        /// Not read-only, so a test can point it at a missing file before calling Start.
        /// </summary>
        private string vplPath = TestFiles.Vpl(string.Empty);

        public SoftwareUpdateDialogPresenterTests()
        {
            // xUnit creates a new instance for every test, so each test starts with the flash
            // directory set to the temp folder.
            TestFiles.SetFlashDir(Path.GetTempPath());
        }

        [Theory]
        [InlineData(DialogResult.Yes, true)]
        [InlineData(DialogResult.No, true)]
        [InlineData(DialogResult.Cancel, false)]
        public void CancelAnswerDecidesHowTheDialogCloses(DialogResult answer, bool canceled)
        {
            // The step delay keeps the download running while the cancel click arrives and the
            // completion handler is hooked after Start.
            this.download.StepDelay = 200;
            ManualResetEvent downloaded = new ManualResetEvent(false);
            SoftwareUpdateDialogPresenter presenter = this.Start(answer);
            this.download.DownloadVariantPackageCompleted += (sender, e) => downloaded.Set();

            presenter.HandleCancelButtonClick();

            // WaitOne(0) does not wait. It checks that a Yes closed the dialog inside
            // HandleCancelButtonClick itself.
            Assert.True(answer != DialogResult.Yes || this.view.Closed.WaitOne(0), "Yes closes the dialog now.");
            this.WaitUntilClosed();
            Assert.True(downloaded.WaitOne(10000));
            // Yes and Cancel both let the progress reach 100 percent, while No stops it short. Yes
            // and No mark the dialog canceled. Cancel only dismisses the question, and the flash
            // goes on to URI 46. Every answer lets the download finish within 10 seconds.
            Assert.Equal(answer != DialogResult.No, this.view.LastProgressPercentage == 100);
            Assert.Equal(canceled, this.view.Canceled);
            Assert.Null(this.view.SoftwareUpdateError);
            Assert.Equal(answer == DialogResult.Cancel ? 46 : 0, this.reports.FiReReport == null ? 0 : this.reports.FiReReport.Uri);
            // Exactly one close happens, even when Yes closes the dialog early while the download
            // keeps running.
            Assert.Equal(1, this.view.CloseCount);
        }

        /// <summary>
        /// The first question is about charging or the charger, depending on the row. Abort cancels
        /// after that one question. Retry asks the same question again, and the queued Ignore then
        /// lets the update proceed without cancel.
        /// </summary>
        [Theory]
        [InlineData(false, DialogResult.Abort, true, 1)]
        [InlineData(false, DialogResult.Retry, false, 2)]
        [InlineData(true, DialogResult.Abort, true, 1)]
        [InlineData(true, DialogResult.Retry, false, 2)]
        public void ChargerAndBatteryQuestionsAbortRetryOrIgnore(bool batteryLow, DialogResult firstAnswer, bool canceled, int questions)
        {
            if (batteryLow)
            {
                // A battery bar of 1 leads to the charge question, while the charger itself stays
                // connected.
                this.phone.BatteryRemaining = 1;
            }
            else
            {
                this.phone.ChargerStatus = EnumEnergyManagementChargerStatus.NotConnected;
            }

            this.Start(firstAnswer, DialogResult.Ignore);

            this.WaitUntilClosed();
            Assert.Equal(canceled, this.view.Canceled);
            Assert.Equal(questions, this.view.Titles.Count);
            Assert.Equal(batteryLow ? Resources.UPDATE_PHONE_CHARGE_TITLE : Resources.UPDATE_PHONE_CONNECT_CHARGER_TITLE, this.view.Titles[0]);
        }

        [Fact]
        public void DownloadErrorClosesTheDialogWithThatError()
        {
            // The GUID-named file is never created, so the download fails and the dialog closes
            // with FileNotFoundException as its error rather than as a cancel.
            this.vplPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vpl");

            this.Start();

            this.WaitUntilClosed();
            Assert.IsType<FileNotFoundException>(this.view.SoftwareUpdateError);
            Assert.False(this.view.Canceled);
        }

        [Fact]
        public void FlashCompletesAndIsReportedToFiRe()
        {
            this.Start();

            this.WaitUntilClosed();
            Assert.Null(this.view.SoftwareUpdateError);
            Assert.False(this.view.Canceled);
            Assert.Equal(ProgressType.Completed, this.view.LastProgressType);
            Assert.Equal(46, this.reports.FiReReport.Uri);
            // The FiRe report keeps the phone's raw multi-line version string, not the "1.0.0"
            // shown in the main view.
            Assert.Equal("V 1.0.0\n01-12-26\nRM-788", this.reports.FiReReport.OldFirmwareVersion);
            Assert.Equal("2.0.0", this.reports.FiReReport.NewFirmwareVersion);
        }

        [Theory]
        [InlineData(1, -2147467259, 67)]
        [InlineData(11, -2147467259, 0)]
        [InlineData(1, -2080247496, 321)]
        [InlineData(1, -2080247486, 322)]
        public void FailedProgramPhoneIsRecovered(int recoverFailures, int recoverErrorCode, int uri)
        {
            // One ProgramPhone failure sends the update into recovery. The rows then set how often
            // recovery fails and with which error code.
            this.phone.ProgramPhoneFailures = 1;
            this.phone.RecoverPhoneFailures = recoverFailures;
            this.phone.RecoverPhoneErrorCode = recoverErrorCode;

            this.Start();

            this.WaitUntilClosed();
            Assert.Equal(uri, this.reports.FiReReport.Uri);
            // With one recovery failure and the first code, the update still completes with URI
            // 67. Eleven failures end Faulted with URI 0 and RecoverProductError. The other two
            // codes give URI 321 with FlashingAborted and URI 322 with RecoverProductError.
            string message = uri == 67 ? null : uri == 321 ? Resources.FlashingAborted : Resources.RecoverProductError;
            Assert.Equal(message, this.view.SoftwareUpdateError == null ? null : this.view.SoftwareUpdateError.Message);
            Assert.Equal(uri == 67 ? ProgressType.Completed : ProgressType.Faulted, this.view.LastProgressType);
        }

        [Theory]
        [InlineData(DialogResult.OK, 46)]
        [InlineData(DialogResult.Cancel, 321)]
        public void UserActionRequestIsAskedAndCancelAbortsTheFlash(DialogResult answer, int uri)
        {
            // The phone raises this request during flashing. The dialog asks it under the revive
            // case 2 title. OK lets the flash finish with URI 46, while Cancel aborts it with URI
            // 321 and an error.
            this.phone.UserActionRequest = EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeSwitchOffOn;

            this.Start(answer);

            this.WaitUntilClosed();
            Assert.Equal(new[] { Resources.UPDATE_PHONE_REVIVE_CASE2_TITLE }, this.view.Titles);
            Assert.Equal(uri, this.reports.FiReReport.Uri);
            Assert.Equal(answer == DialogResult.OK, this.view.SoftwareUpdateError == null);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void StepThatFailsBeforeTheFlashLeavesItsUri(bool flashDirKeyMissing)
        {
            // Points the flash directory at a GUID-named folder that is never created. One row
            // also removes the FlashUpdate_CS key under HKLM. Both rows must fail at the same
            // step, URI 20, with a COMException.
            TestFiles.SetFlashDir(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            if (flashDirKeyMissing)
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\Nokia Mobile Phones\TssShared\Common\FlashUpdate_CS");
            }

            this.Start();

            this.WaitUntilClosed();
            Assert.Equal(20, this.reports.FiReReport.Uri);
            Assert.Equal("Can not set flash programmer search path", this.reports.FiReReport.UriDescription);
            Assert.IsType<COMException>(this.view.SoftwareUpdateError);
        }

        /// <summary>
        /// Answers are queued before the load call starts the work, so every question finds its
        /// answer waiting. A question asked with the queue empty makes Dequeue throw
        /// InvalidOperationException.
        /// </summary>
        private SoftwareUpdateDialogPresenter Start(params DialogResult[] answers)
        {
            foreach (DialogResult answer in answers)
            {
                this.view.Answers.Enqueue(answer);
            }

            SoftwareUpdateDialogModel model = new SoftwareUpdateDialogModel(new DataPackageInfo("2.0.0", this.vplPath), this.phone, this.reports, this.download);
            SoftwareUpdateDialogPresenter presenter = new SoftwareUpdateDialogPresenter(this.view, model);
            presenter.HandleSoftwareUpdateDialogViewLoad();
            return presenter;
        }

        private void WaitUntilClosed()
        {
            // This 10-second bound is the limit for the whole update, from the load call to the
            // close.
            Assert.True(this.view.Closed.WaitOne(10000), "The dialog did not close.");
        }

        /// <summary>
        /// Answers each question from the queue and records its title, the last progress update,
        /// the error and cancel state set on it, and every close.
        /// </summary>
        private sealed class TestDialogView : ISoftwareUpdateDialogView
        {
            private int closeCount;

            public TestDialogView()
            {
                this.Answers = new Queue<DialogResult>();
                this.Titles = new List<string>();
                this.Closed = new ManualResetEvent(false);
            }

            public Queue<DialogResult> Answers { get; private set; }

            public List<string> Titles { get; private set; }

            public ManualResetEvent Closed { get; private set; }

            public int CloseCount
            {
                get { return this.closeCount; }
            }

            public int LastProgressPercentage { get; private set; }

            public ProgressType LastProgressType { get; private set; }

            public Exception SoftwareUpdateError { get; set; }

            public bool Canceled { get; set; }

            public DialogResult ShowUserInteractionDialog(string message, string title, MessageBoxButtons buttons)
            {
                this.Titles.Add(title);
                return this.Answers.Dequeue();
            }

            public void SetProgress(int progressPercentage, string message, ProgressType progressType)
            {
                this.LastProgressPercentage = progressPercentage;
                this.LastProgressType = progressType;
            }

            public void SetCancelButtonEnabled(bool enabled)
            {
            }

            public void CloseSoftwareUpdateDialog()
            {
                // The increment is atomic, so a close from the cancel click and one from the
                // finishing work would both be counted.
                Interlocked.Increment(ref this.closeCount);
                this.Closed.Set();
            }
        }
    }
}
