/*
 * Flashes the selected data package to the connected phone on a worker thread, making Product API
 * calls in a fixed order, and then reports the outcome. Before each call it stores that step's
 * failure code in the uri field, so a caught exception leaves the code of the step that threw,
 * while a successful run ends with a completion code. The firmware update's progress and
 * user-action events are hooked for the run and unhooked afterwards on both paths. Last come a
 * final ProgressChanged, the report's durations and error data, the FiRe report and
 * SoftwareUpdateCompleted, in that order.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;
    using Nokia.ProductApi.Firmware;
    using Nokia.ProductApi.Framework;
    using ProgressChangedEventArgs = Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs.ProgressChangedEventArgs;

    /// <summary>
    /// The part of the Software Update model that flashes the phone through the Product API.
    /// </summary>
    internal sealed partial class SoftwareUpdateDialogModel
    {
        /// <summary>
        /// Each constant is the uri left behind if the step that sets it throws;
        /// UriSwFlashingSuccessful is the exception, being the uri of a run that finalizes without
        /// error.
        /// </summary>
        private const int UriAddSearchPathFailed = 9;
        private const int UriSetFlashProgrammerSearchPathFailed = 20;
        private const int UriGetFirmwareUpdateFailed = 29;
        private const int UriFirmwareUpdateStartFailed = 35;
        private const int UriGetFlashingFilesFailed = 37;
        private const int UriFinalizeProgrammingFailed = 45;
        private const int UriSwFlashingSuccessful = 46;

        /// <summary>
        /// Flashes the data package to the phone on a worker thread, sends the FiRe report and raises
        /// <see cref="SoftwareUpdateCompleted"/> with the error, or null on success.
        /// </summary>
        /// <param name="state">Not used.</param>
        private void SoftwareUpdateCallback(object state)
        {
            // This times only the flash phase; the download time comes from downloadStopwatch when
            // the durations are set below.
            Stopwatch updateStopwatch = Stopwatch.StartNew();
            Exception error = null;

            try
            {
                // This runs before the first step code is stored, so if it throws, the report
                // carries whatever uri the field already held.
                this.reportDataProvider.SetProductData(this.product, this.dataPackage);

                this.uri = UriAddSearchPathFailed;
                // If the product's TaFramework is not an ITaFramework8, this cast throws
                // InvalidCastException, which is reported with uri 9.
                ITaFramework8 framework = (ITaFramework8)this.product.TaFramework;
                framework.AddSearchPath(Path.GetDirectoryName(this.dataPackage.VplPath));

                this.uri = UriSetFlashProgrammerSearchPathFailed;
                framework.SetFlashProgrammerSearchPath(this.adlSearchPath);

                this.uri = UriGetFirmwareUpdateFailed;
                this.firmwareUpdate = (IFirmwareUpdate7)this.product.FirmwareUpdate;
                this.firmwareUpdate.OnProgressEvent += this.HandleFirmwareUpdateOnProgressEvent;
                this.firmwareUpdate.OnUserActionRequest += this.HandleFirmwareUpdateOnUserActionRequest;

                this.uri = UriFirmwareUpdateStartFailed;
                this.firmwareUpdate.Start();

                this.uri = UriGetFlashingFilesFailed;
                IFlashingFiles3 flashingFiles = this.firmwareUpdate.GetFlashingFiles(this.dataPackage.VplPath);

                // ProgramPhone recovers by itself and leaves the URI of its recovery
                this.uri = 0;
                this.ProgramPhone(flashingFiles);
                // If ProgramPhone's recovery left UriSwFlashingComplete, that value is kept;
                // otherwise the uri is 0, as set above, and 46 is used instead.
                int flashingUri = this.uri == UriSwFlashingComplete ? UriSwFlashingComplete : UriSwFlashingSuccessful;

                this.uri = UriFinalizeProgrammingFailed;
                this.firmwareUpdate.FinalizeProgramming();
                // The uri is stored only after FinalizeProgramming returns, so a throw there
                // leaves 45 rather than the flashing uri.
                this.uri = flashingUri;
            }
            catch (Exception ex)
            {
                Tracer<SoftwareUpdateDialogModel>.WriteError(ex, "Software update failed.");
                error = ex;
            }

            // The handlers are unhooked after success and after failure alike; the null check
            // covers a failure that came before the field was ever set.
            if (this.firmwareUpdate != null)
            {
                this.firmwareUpdate.OnProgressEvent -= this.HandleFirmwareUpdateOnProgressEvent;
                this.firmwareUpdate.OnUserActionRequest -= this.HandleFirmwareUpdateOnUserActionRequest;
            }

            updateStopwatch.Stop();
            this.RaiseEvent(this.ProgressChanged, new ProgressChangedEventArgs(100, error == null ? Resources.SoftwareUpdateCompletedMessage : error.Message, error == null ? ProgressType.Completed : ProgressType.Faulted));

            this.reportDataProvider.SetDurations(this.downloadStopwatch.ElapsedMilliseconds, updateStopwatch.ElapsedMilliseconds);
            this.reportDataProvider.SetErrorData(error, this.uri);
            // The report is sent before SoftwareUpdateCompleted is raised, so listeners hear of
            // completion only after the report has been handed off.
            this.SendFiReReport();

            this.RaiseEvent(this.SoftwareUpdateCompleted, new SoftwareUpdateCompletedEventArgs(error));
        }
    }
}
