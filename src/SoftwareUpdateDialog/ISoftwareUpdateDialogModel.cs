/*
 * Model behind the update dialog. It downloads the data package and runs the update, both
 * asynchronously, and reports progress, user-action requests and the end of each stage through
 * events. Cancelling and the battery and charger checks are synchronous calls that the presenter
 * makes between the stages.
 */
using System;
using Nokia.CareSuite.PlugIns.DataPackageDownload;
using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs;
using ProgressChangedEventArgs = Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs.ProgressChangedEventArgs;

namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog
{
    internal interface ISoftwareUpdateDialogModel
    {
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        event EventHandler<UserActionRequestEventArgs> UserActionRequested;

        event EventHandler<DownloadVariantPackageCompletedEventArgs> DownloadDataPackageCompleted;

        event EventHandler<SoftwareUpdateCompletedEventArgs> SoftwareUpdateCompleted;

        void DownloadDataPackageAsync();

        void SoftwareUpdateAsync();

        void CancelSoftwareUpdate(bool continueDownload);

        bool IsBatteryLevelEnough();

        bool IsChargerConnected();
    }
}
