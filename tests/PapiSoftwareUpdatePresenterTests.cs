/*
 * Drives PapiSoftwareUpdatePresenter with its real model over a simulated phone and records in
 * TestView what the presenter pushes to the view. Each test gets a new instance, so the
 * constructor gives it a phone reporting "V 1.0.0" and a 2.0.0 data package whose VPL has no flash
 * images. The constructor also activates the presenter before any test runs. One test checks how
 * each update outcome is shown and reported. The other checks what the presenter does while the
 * update dialog is open.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Tests
{
    using System;
    using Nokia.CareSuite.DataPackages;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;
    using Nokia.CareSuite.PlugIns.Policy;
    using Nokia.CareSuite.ProductAdaptation;
    using Nokia.CareSuite.Reporting.ActionReporting;
    using Xunit;

    /// <summary>The presenter with its real model and a test view in place of the modal dialogs.</summary>
    public class PapiSoftwareUpdatePresenterTests
    {
        /// <summary>
        /// Kept in a field so a test can set Product to null, as if the phone had been
        /// disconnected.
        /// </summary>
        private readonly Papi papi = new Papi { Product = TestFiles.Phone("V 1.0.0", 0) };
        private readonly TestReports reports = new TestReports();
        private readonly TestView view = new TestView();
        private readonly PapiSoftwareUpdatePresenter presenter;

        public PapiSoftwareUpdatePresenterTests()
        {
            DataPackage dataPackage = new DataPackage { CurrentDataPackage = new DataPackageInfo("2.0.0", TestFiles.Vpl(string.Empty)) };
            this.presenter = new PapiSoftwareUpdatePresenter(this.view, new PapiSoftwareUpdateModel(this.papi, dataPackage, this.reports, new SoftwareUpdatePolicy()));
            this.presenter.Activate();
        }

        /// <summary>
        /// Rows are success, cancel and failure. A cancel goes through ShowSoftwareUpdateSucceeded
        /// with false. A failure goes through ShowSoftwareUpdateFailed, so Success stays null. Only
        /// success reports ActionStatus.Success; both other outcomes leave the action report at
        /// Progress.
        /// </summary>
        [Theory]
        [InlineData(false, false, true, ActionStatus.Success)]
        [InlineData(true, false, false, ActionStatus.Progress)]
        [InlineData(false, true, null, ActionStatus.Progress)]
        public void OutcomeIsShownAndReported(bool canceled, bool failed, bool? success, ActionStatus status)
        {
            Exception error = failed ? new InvalidOperationException("flash failed") : null;

            this.presenter.HandleSoftwareUpdateCompleted(error, canceled);

            string message = canceled ? Resources.SoftwareUpdateCanceledMessage : failed ? Resources.SoftwareUpdateFailedMessage : Resources.SoftwareUpdateCompletedMessage;
            Assert.Equal(message, this.view.Message);
            Assert.Equal(success, this.view.Success);
            // In the rows without a failure, error is null, so Assert.Same also proves that
            // neither the view nor the report received an exception.
            Assert.Same(error, this.view.Exception);
            Assert.Equal(status, this.reports.ActionReport.Status);
            Assert.Equal(message, this.reports.ActionReport.Message);
            Assert.Same(error, this.reports.ActionReport.Exception);
        }

        [Fact]
        public void DuringAnUpdatePapiEventsAreSuppressedAndDeactivateIsRefused()
        {
            // Runs inside HandleSoftwareUpdateButtonClick, at the moment the modal dialog would be
            // open.
            this.view.OnShowSoftwareUpdateDialog = () =>
            {
                Assert.Throws<InvalidOperationException>(() => this.presenter.Deactivate());
                this.papi.Product = null;
                // The label still shows 1.0.0, the version parsed from "V 1.0.0", because the
                // product change made while the dialog is open does not refresh the view.
                Assert.Equal("1.0.0", this.view.CurrentVersion);
            };

            this.presenter.HandleSoftwareUpdateButtonClick();

            // Once the dialog returns, the presenter catches up with the removed phone: it shows
            // the read error and disables Start.
            Assert.Equal(Resources.ErrorReadingProductSoftwareVersion, this.view.CurrentVersion);
            Assert.False(this.view.StartEnabled);
            // Deactivate must now succeed, so its refusal lasts only while the dialog is open.
            this.presenter.Deactivate();
        }

        /// <summary>
        /// Stores the last value each call passed in. The new-version label is ignored.
        /// </summary>
        private sealed class TestView : IPapiSoftwareUpdateView
        {
            public Action OnShowSoftwareUpdateDialog { get; set; }

            public string CurrentVersion { get; private set; }

            public bool StartEnabled { get; private set; }

            public string Message { get; private set; }

            public bool? Success { get; private set; }

            public Exception Exception { get; private set; }

            public void SetCurrentSoftwareVersionLabel(string currentSoftwareVersion)
            {
                this.CurrentVersion = currentSoftwareVersion;
            }

            public void SetNewSoftwareVersionLabel(string newSoftwareVersion)
            {
            }

            public void SetStartButtonState(bool softwareUpdateAvailable)
            {
                this.StartEnabled = softwareUpdateAvailable;
            }

            public void ShowSoftwareUpdateDialog()
            {
                // Only the deactivate test sets this callback, and it is the only test that opens
                // the dialog; any other path reaching here with the callback unset would throw
                // NullReferenceException.
                this.OnShowSoftwareUpdateDialog();
            }

            public void ShowSoftwareUpdateSucceeded(string message, bool sucess)
            {
                this.Message = message;
                this.Success = sucess;
            }

            public void ShowSoftwareUpdateFailed(string message, Exception exception)
            {
                this.Message = message;
                this.Exception = exception;
            }
        }
    }
}
