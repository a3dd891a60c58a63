/*
 * Drives the model behind a phone software update dialog: it downloads the data package, queues
 * the update callback through the system helper, and reports progress, user prompts and completion
 * through four events. Download progress and completion come from the download service, whose
 * handlers are attached when the download starts and detached when it completes. A failed
 * ProgramPhone falls into RecoverPhone, which retries a bounded number of times and records a
 * result code in uri. Each retry picks between a recover call and a full ProgramPhone using a flag
 * set by the user-action handler. The listener's answer to each user prompt is passed back to the
 * firmware engine and kept in UserRequestAbort, which ends recovery at the next failure.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using Nokia.CareSuite.DataPackages;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.PlugIns.DataPackageDownload;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;
    using Nokia.CareSuite.Reporting.FiReReporting;
    using Nokia.ProductApi.EnergyManagement;
    using Nokia.ProductApi.Firmware;
    using Nokia.ProductApi.Product;
    using ProgressChangedEventArgs = Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs.ProgressChangedEventArgs;

    /// <summary>
    /// The Software Update model class that is used to provide business logic for the Software Update dialog.
    /// </summary>
    internal sealed partial class SoftwareUpdateDialogModel : ISoftwareUpdateDialogModel
    {
        /// <summary>
        /// COM error codes that RecoverPhone treats as final instead of retrying: the first ends as
        /// an abort, the second as a product that has to be recovered.
        /// </summary>
        private const int CasTypeNotSupportedErrorCode = -2080247496;
        private const int FlashingRecoverErrorFilesErrorCode = -2080247486;
        /// <summary>
        /// Result codes that RecoverPhone stores in uri for the complete, aborted and
        /// has-to-be-recovered outcomes.
        /// </summary>
        private const int UriSwFlashingComplete = 67;
        private const int UriSwFlashingAborted = 321;
        private const int UriSwProductHasToBeRecovered = 322;

        private readonly IProduct product;
        private readonly IFiReReporting fiReReporting;
        private readonly IDataPackageDownload dataPackageDownload;
        private readonly IReportDataProvider reportDataProvider;
        private readonly ISystemHelper systemHelper;
        private readonly DataPackageInfo dataPackage;
        private readonly string adlSearchPath;
        /// <summary>
        /// Times the package download only; it is started in DownloadDataPackageAsync and stopped
        /// in the completion handler. Start does not reset it, so a second download adds to the
        /// elapsed time.
        /// </summary>
        private readonly Stopwatch downloadStopwatch = new Stopwatch();
        /// <summary>
        /// Firmware engine that ProgramPhone, RecoverPhone, StopFirmwareUpdate and the user-action
        /// handler all call, so it must be assigned before any of them run.
        /// </summary>
        private IFirmwareUpdate7 firmwareUpdate;
        /// <summary>
        /// Result code of the last recovery, written by RecoverPhone on success, abort, or a
        /// product that has to be recovered.
        /// </summary>
        private int uri;
        /// <summary>
        /// One-shot switch read by RecoverPhone: when true, the next attempt uses ProgramPhone
        /// instead of RecoverPhone, and the flag is cleared before that call.
        /// </summary>
        private bool recoverWithProgramPhone;

        /// <summary>
        /// Supplies the default report data provider and system helper; the internal overload takes
        /// both as parameters.
        /// </summary>
        public SoftwareUpdateDialogModel(DataPackageInfo dataPackage, IProduct product, IFiReReporting fiReReporting, IDataPackageDownload dataPackageDownload)
            : this(dataPackage, product, fiReReporting, dataPackageDownload, new ReportDataProvider(), new SystemHelper())
        {
        }

        internal SoftwareUpdateDialogModel(DataPackageInfo dataPackage, IProduct product, IFiReReporting fiReReporting, IDataPackageDownload dataPackageDownload, IReportDataProvider reportDataProvider, ISystemHelper systemHelper)
        {
            this.dataPackage = dataPackage;
            this.product = product;
            this.fiReReporting = fiReReporting;
            this.dataPackageDownload = dataPackageDownload;
            this.reportDataProvider = reportDataProvider;
            this.systemHelper = systemHelper;

            // The search path is read once here, so a registry change made later has no effect on
            // this instance.
            this.adlSearchPath = this.ReadAdlSearchPath();
            this.recoverWithProgramPhone = false;
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<UserActionRequestEventArgs> UserActionRequested;

        public event EventHandler<DownloadVariantPackageCompletedEventArgs> DownloadDataPackageCompleted;

        public event EventHandler<SoftwareUpdateCompletedEventArgs> SoftwareUpdateCompleted;

        /// <summary>
        /// True once the user declined a prompt; RecoverPhone checks it after a failed attempt and
        /// aborts instead of retrying.
        /// </summary>
        internal bool UserRequestAbort { get; set; }

        public void DownloadDataPackageAsync()
        {
            // The stopwatch is started before the handlers are attached and the request is made,
            // so the measured time covers the whole download.
            this.downloadStopwatch.Start();
            this.dataPackageDownload.ProgressChanged += this.HandleDataPackageDownloadProgressChanged;
            this.dataPackageDownload.DownloadVariantPackageCompleted += this.HandleDataPackageDownloadDownloadVariantPackageCompleted;

            // Completion arrives through HandleDataPackageDownloadDownloadVariantPackageCompleted,
            // which detaches both handlers again.
            this.dataPackageDownload.DownloadVariantPackageAsync(this.dataPackage, true, false);
        }

        /// <summary>
        /// Returns at once; the update itself runs in SoftwareUpdateCallback on the queued work
        /// item.
        /// </summary>
        public void SoftwareUpdateAsync()
        {
            this.systemHelper.QueueUserWorkItem(this.SoftwareUpdateCallback);
        }

        /// <summary>
        /// Forwards the continueDownload choice unchanged to the download service's cancel call.
        /// </summary>
        public void CancelSoftwareUpdate(bool continueDownload)
        {
            this.dataPackageDownload.CancelAsync(continueDownload);
        }

        /// <summary>
        /// Returns false only when the battery ratio can be read and is at or below 25 percent. Any
        /// failure, including a charging interface that does not match the expected type, is logged
        /// and reported as enough.
        /// </summary>
        public bool IsBatteryLevelEnough()
        {
            try
            {
                var batteryManager = ((IEnergyManagement)this.product.EnergyManagement).EnergyManagementCharging as IEnergyManagementCharging5;
                int maxBatteryLevel = batteryManager.GetBatteryBar().Maximum;
                int batteryLevel = batteryManager.GetBatteryBar().Remaining;
                // Example: 2 of 7 bars gives about 0.29, which passes; 1 of 4 gives exactly 0.25,
                // which fails because the test is inclusive.
                double minRatio = 25.0 / 100;
                double ratio = (double)batteryLevel / maxBatteryLevel;

                // If the maximum is zero, the division gives infinity or NaN. Neither compares as
                // <= 0.25, so the method returns true.
                if (ratio <= minRatio)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to check battery level: " + ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Only a charger on a normal cable counts; any other status, or a failure to read it,
        /// yields false.
        /// </summary>
        public bool IsChargerConnected()
        {
            var energyManager = ((IEnergyManagement)this.product.EnergyManagement).EnergyManagementCharging as IEnergyManagementCharging5;
            EnumEnergyManagementChargerStatus status;

            try
            {
                status = energyManager.GetChargerStatus();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Energy Management Charger Status fails: " + ex.Message);
                // A failed read falls back to Unknown, so the comparison below returns false
                // instead of throwing.
                status = EnumEnergyManagementChargerStatus.Unknown;
            }

            return status == EnumEnergyManagementChargerStatus.ConnectedWithNormalCable;
        }

        /// <summary>
        /// Builds one report from the current report data provider values, with "Software Update"
        /// as the operation name, and sends it asynchronously.
        /// </summary>
        private void SendFiReReport()
        {
            var fireRecord = new FiReReport(
                this.reportDataProvider.ProductType,
                this.reportDataProvider.ProductCode,
                this.reportDataProvider.BasicProductCode,
                this.reportDataProvider.HardwareId,
                this.reportDataProvider.Imei,
                this.reportDataProvider.Imsi,
                "Software Update",
                this.reportDataProvider.FlashDevice,
                this.reportDataProvider.FlashDeviceInfo,
                this.reportDataProvider.OperationDuration,
                this.reportDataProvider.DownloadDuration,
                this.reportDataProvider.UpdateDuration,
                this.reportDataProvider.OldFirmwareVersion,
                this.reportDataProvider.NewFirmwareVersion,
                this.reportDataProvider.FirmwareGrading,
                this.reportDataProvider.RDCertificationInfo,
                this.reportDataProvider.OldProductMode,
                this.reportDataProvider.OldProductMode,
                this.reportDataProvider.OldLanguagePackage,
                this.reportDataProvider.NewLanguagePackage,
                this.reportDataProvider.Uri,
                this.reportDataProvider.UriDescription,
                this.reportDataProvider.ApiError,
                this.reportDataProvider.ApiErrorMessage,
                this.reportDataProvider.DebugInformation,
                this.reportDataProvider.MultiRofsVersions,
                this.reportDataProvider.SelftestResults,
                this.reportDataProvider.EnoSoftwareVersion);

            this.fiReReporting.SendAsync(fireRecord);
        }

        /// <summary>
        /// Maps the engine's numeric action type to a prompt, asks the listener synchronously
        /// through UserActionRequested, and returns the answer to the engine.
        /// </summary>
        private void HandleFirmwareUpdateOnUserActionRequest(int userActionType)
        {
            EnumFirmwareUpdateRecoveryUserActionType actionType;

            // The first group of action types clears the program-phone switch. The second group
            // sets it, so the next recovery attempt reprograms the phone with the full files.
            switch (userActionType)
            {
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeSwitchOffOn:
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeCustomerCareActionConfirmation:
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeCompanyCareActionConfirmation:
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeInfo:
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeProductTypeUpdated:
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeInvalidMaterialId:
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeCapacityLimitationCustomerCare:
                    actionType = (EnumFirmwareUpdateRecoveryUserActionType)userActionType;
                    this.recoverWithProgramPhone = false;
                    break;

                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeCertificationFailed:
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeEngineRestoreInfo:
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeMemoryCorrupted:
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeLanguageNotSupported:
                case (int)EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeLanguageSwitchNotSupported:
                    actionType = (EnumFirmwareUpdateRecoveryUserActionType)userActionType;
                    this.recoverWithProgramPhone = true;
                    break;

                // An unknown action type is shown as an Info prompt and keeps the normal recover
                // path.
                default:
                    actionType = EnumFirmwareUpdateRecoveryUserActionType.EnumFirmwareUpdateRecoveryUserActionTypeInfo;
                    this.recoverWithProgramPhone = false;
                    break;
            }

            // Handlers run synchronously and set ContinueAction on this same args object, which is
            // read right after the event returns.
            UserActionRequestEventArgs userActionRequestEventArgs = new UserActionRequestEventArgs(actionType);
            this.RaiseEvent(this.UserActionRequested, userActionRequestEventArgs);
            // Declining stops the engine's current step and also marks UserRequestAbort, so a
            // following recovery failure aborts instead of retrying.
            EnumFirmwareUpdateRecoveryUserResponse userResponse = userActionRequestEventArgs.ContinueAction ? EnumFirmwareUpdateRecoveryUserResponse.EnumFirmwareUpdateRecoveryUserResponseContinue : EnumFirmwareUpdateRecoveryUserResponse.EnumFirmwareUpdateRecoveryUserResponseStop;
            this.UserRequestAbort = !userActionRequestEventArgs.ContinueAction;

            // A COM failure while passing the answer back is only traced; the prompt handling
            // still completes.
            try
            {
                this.firmwareUpdate.SetUserResponse(userResponse);
            }
            catch (COMException ex)
            {
                Tracer<SoftwareUpdateDialogModel>.WriteError(ex);
            }
        }

        /// <summary>
        /// A COM failure during programming is traced and handed to RecoverPhone; any other
        /// exception type propagates unchanged.
        /// </summary>
        private void ProgramPhone(IFlashingFiles3 flashingFiles)
        {
            try
            {
                this.firmwareUpdate.ProgramPhone(flashingFiles);
            }
            catch (COMException ex)
            {
                Tracer<SoftwareUpdateDialogModel>.WriteError(ex);
                // The original failure is passed along so that any final error message reports
                // both failures.
                this.RecoverPhone(flashingFiles, ex);
            }
        }

        /// <summary>
        /// Loops until an attempt succeeds or a terminal case throws InvalidOperationException with
        /// a message that joins the last and original errors.
        /// </summary>
        private void RecoverPhone(IFlashingFiles3 flashingFiles, Exception originalException)
        {
            // The counter is tested after decrementing: failures with values 10 down to 1 retry,
            // and the failure seen at 0 throws, so at most 11 attempts are made.
            int retryCount = 10;

            while (true)
            {
                try
                {
                    // There are two recover options:
                    // Recover phone: the normal recover option which relies on the flashing information present on the phone.
                    // ProgramPhone: a fallback recover option where the complete information will be passed to the flashing engine.
                    // After each ProgramPhone, it switches back to recover phone
                    if (this.recoverWithProgramPhone)
                    {
                        // The flag is cleared before the call, so only one attempt uses
                        // ProgramPhone unless the user-action handler sets it again.
                        this.recoverWithProgramPhone = false;

                        // Recover with ProgramPhone
                        this.firmwareUpdate.ProgramPhone(flashingFiles);
                    }
                    else
                    {
                        this.recoverWithProgramPhone = false;

                        // Recover with RecoverPhone
                        this.firmwareUpdate.RecoverPhone(flashingFiles, true);
                    }

                    // Reached only when the chosen call returned without a COM exception.
                    this.uri = UriSwFlashingComplete;

                    // If no exception is thrown, all is good and it ends
                    break;
                }
                catch (COMException ex)
                {
                    Tracer<SoftwareUpdateDialogModel>.WriteError(ex);
                    // Example message: "<last error>, after <original error>".
                    Exception newEx = new Exception(string.Format("{0}, after {1}", ex.Message, originalException.Message));

                    // Unsupported-type errors and a user who declined a prompt end recovery at
                    // once as aborted.
                    if (ex.ErrorCode == CasTypeNotSupportedErrorCode || this.UserRequestAbort)
                    {
                        this.StopFirmwareUpdate();
                        this.uri = UriSwFlashingAborted;
                        throw new InvalidOperationException(Resources.FlashingAborted, newEx);
                    }

                    // This error code means recovery cannot succeed from the files given, so the
                    // loop stops without using its remaining retries.
                    if (ex.ErrorCode == FlashingRecoverErrorFilesErrorCode)
                    {
                        this.StopFirmwareUpdate();
                        this.uri = UriSwProductHasToBeRecovered;
                        throw new InvalidOperationException(Resources.RecoverProductError, newEx);
                    }

                    // Once retries run out, the engine is stopped and the recover error is thrown.
                    if (retryCount-- <= 0)
                    {
                        this.StopFirmwareUpdate();
                        throw new InvalidOperationException(Resources.RecoverProductError, newEx);
                    }
                }
            }
        }

        /// <summary>
        /// Called before each terminal throw in RecoverPhone so that the engine does not keep
        /// running after recovery is abandoned.
        /// </summary>
        private void StopFirmwareUpdate()
        {
            try
            {
                // Stop the FW Update process
                this.firmwareUpdate.Stop();
            }
            catch (COMException ex)
            {
                // Some cases which mean the process is already stopped, we don't want to consider them as errors
                Tracer<SoftwareUpdateDialogModel>.WriteError(ex);
            }
        }

        /// <summary>
        /// totalProgress is ignored; currentProgress is passed on as is with the message.
        /// </summary>
        private void HandleFirmwareUpdateOnProgressEvent(string message, int currentProgress, int totalProgress)
        {
            this.RaiseEvent(this.ProgressChanged, new ProgressChangedEventArgs(currentProgress, message, ProgressType.Normal));
        }

        private void HandleDataPackageDownloadProgressChanged(object sender, Nokia.CareSuite.PlugIns.DataPackageDownload.ProgressChangedEventArgs e)
        {
            this.RaiseEvent(this.ProgressChanged, new ProgressChangedEventArgs(e.ProgressPercentage, e.ProgressMessage, ProgressType.Normal));
        }

        /// <summary>
        /// Detaching here means a later DownloadDataPackageAsync call subscribes afresh, and each
        /// handler runs once per completion.
        /// </summary>
        private void HandleDataPackageDownloadDownloadVariantPackageCompleted(object sender, DownloadVariantPackageCompletedEventArgs e)
        {
            this.downloadStopwatch.Stop();

            // Both handlers are removed before the completion event is raised, so no further
            // progress reaches listeners after they see completion.
            this.dataPackageDownload.ProgressChanged -= this.HandleDataPackageDownloadProgressChanged;
            this.dataPackageDownload.DownloadVariantPackageCompleted -= this.HandleDataPackageDownloadDownloadVariantPackageCompleted;

            this.RaiseEvent(this.DownloadDataPackageCompleted, e);
        }

        /// <summary>
        /// Because the delegate is passed as a parameter, the handlers invoked are the ones
        /// subscribed at the call, even if another thread unsubscribes before the null check.
        /// </summary>
        private void RaiseEvent<TEventArgs>(EventHandler<TEventArgs> handler, TEventArgs eventArgs)
            where TEventArgs : System.EventArgs
        {
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// Reads the flash directory from the registry. Null when the value is absent; otherwise
        /// one trailing separator is removed.
        /// </summary>
        private string ReadAdlSearchPath()
        {
            string result = this.systemHelper.GetRegistryValue(@"Software\Nokia Mobile Phones\TssShared\Common\FlashUpdate_CS", "FlashDir");

            // Either separator counts. Example: "C:\Flash\" becomes "C:\Flash", while "C:\Flash\\"
            // only loses its last backslash.
            if (result != null && (result.EndsWith(Path.DirectorySeparatorChar.ToString()) || result.EndsWith(Path.AltDirectorySeparatorChar.ToString())))
            {
                result = result.Remove(result.Length - 1);
            }

            return result;
        }
    }
}
