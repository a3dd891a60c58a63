/*
 * Drives the update dialog in two stages. When the view loads, it starts the data-package
 * download. When the download completes without error or cancellation, it checks charger and
 * battery with the user and then starts the update. Progress and recovery-prompt events from the
 * model become view calls, and both completion paths end by passing the error and cancel flag to
 * the view and closing it. The Cancel button and the download-completed handler share two flags
 * and a reset event, so a completion that arrives while the cancel confirmation is open waits for
 * the answer before deciding.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Forms;
using Nokia.CareSuite.PlugIns.DataPackageDownload;
using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs;
using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;
using Nokia.ProductApi.Firmware;
using ProgressChangedEventArgs = Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs.ProgressChangedEventArgs;

namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog
{
    internal sealed class SoftwareUpdateDialogPresenter
    {
        private readonly ISoftwareUpdateDialogView view;
        private readonly ISoftwareUpdateDialogModel model;
        /// <summary>
        /// Starts signaled, so the download-completed handler does not block unless a cancel
        /// confirmation is open; it is reset while the confirmation is open and set again once both
        /// flags are written.
        /// </summary>
        private readonly ManualResetEvent waitForCancelResultResetEvent = new ManualResetEvent(true);
        /// <summary>
        /// True after a Yes or No answer to the cancel confirmation; a later download completion
        /// then counts as cancelled.
        /// </summary>
        private bool softwareUpdateCanceled;
        /// <summary>
        /// True when a Yes answer has already closed the dialog, so the download-completed handler
        /// does not close it a second time.
        /// </summary>
        private bool completedEventRaised;

        /// <summary>
        /// Prompt text per recovery action type, filled once in the constructor; any type missing
        /// from these maps falls back to the ReviveCase2 text.
        /// </summary>
        private Dictionary<EnumFirmwareUpdateRecoveryUserActionType, string> userInteractionDialogMessages;
        private Dictionary<EnumFirmwareUpdateRecoveryUserActionType, string> userInteractionDialogTitles;

        public SoftwareUpdateDialogPresenter(ISoftwareUpdateDialogView view, ISoftwareUpdateDialogModel model)
        {
            this.view = view;
            this.model = model;

            // The maps must exist before the subscriptions below, because the UserActionRequested
            // handler reads them.
            InitializeUserInteractionDialogData();

            this.model.UserActionRequested += HandleModelUserActionRequested;
            this.model.ProgressChanged += HandleModelProgressChanged;
            this.model.DownloadDataPackageCompleted += HandleModelDownloadDataPackageCompleted;
            this.model.SoftwareUpdateCompleted += HandleModelSoftwareUpdateCompleted;
        }

        /// <summary>
        /// Enables Cancel so the download can be stopped, then starts the download; its end arrives
        /// through DownloadDataPackageCompleted.
        /// </summary>
        public void HandleSoftwareUpdateDialogViewLoad()
        {
            view.SetCancelButtonEnabled(true);
            model.DownloadDataPackageAsync();
        }

        public void HandleCancelButtonClick()
        {
            // Holds any download-completed handler at its WaitOne until the answer below is
            // recorded, so it never reads half-updated flags.
            waitForCancelResultResetEvent.Reset();

            string message = Resources.CancelDownloadConfirmationDialog_Message;
            string title = Resources.CancelDownloadConfirmationDialog_Title;
            DialogResult answer = view.ShowUserInteractionDialog(message, title, MessageBoxButtons.YesNoCancel);
            // Every answer rewrites both flags: Yes sets both true, No sets only the cancel flag,
            // and Cancel clears both, so dismissing the prompt lets the run continue.
            softwareUpdateCanceled = answer == DialogResult.Yes || answer == DialogResult.No;
            completedEventRaised = answer == DialogResult.Yes;

            waitForCancelResultResetEvent.Set();

            switch(answer)
            {
                // Yes cancels with true and closes the dialog at once as cancelled; the completed
                // flag set above keeps a later download completion from closing it again.
                case DialogResult.Yes:
                    model.CancelSoftwareUpdate(true);
                    HandleModelSoftwareUpdateCompleted(model, new SoftwareUpdateCompletedEventArgs(null, true));
                    break;

                // No cancels with false and does not close; if a download completion follows, the
                // cancel flag makes it close the dialog as cancelled.
                case DialogResult.No:
                    model.CancelSoftwareUpdate(false);
                    break;
            }
        }

        /// <summary>
        /// Only ReviveCase2 gets Retry/Cancel; every other action type, mapped or not, gets
        /// OK/Cancel.
        /// </summary>
        private static MessageBoxButtons GetUserInteractionDialogButtons(EnumFirmwareUpdateRecoveryUserActionType actionType)
        {
            switch(actionType)
            {
                case EnumFirmwareUpdateRecoveryUserActionType.ReviveCase2:
                    return MessageBoxButtons.RetryCancel;

                default:
                    return MessageBoxButtons.OKCancel;
            }
        }

        /// <summary>
        /// An unmapped action type gets the ReviveCase2 message, matching the title fallback below.
        /// </summary>
        private string GetUserInteractionDialogMessage(EnumFirmwareUpdateRecoveryUserActionType actionType)
        {
            if (!userInteractionDialogMessages.ContainsKey(actionType))
            {
                return Resources.UPDATE_PHONE_REVIVE_CASE2_MESSAGE;
            }

            return userInteractionDialogMessages[actionType];
        }

        private string GetUserInteractionDialogTitle(EnumFirmwareUpdateRecoveryUserActionType actionType)
        {
            if (!userInteractionDialogTitles.ContainsKey(actionType))
            {
                return Resources.UPDATE_PHONE_REVIVE_CASE2_TITLE;
            }

            return userInteractionDialogTitles[actionType];
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Initialization code")]
        private void InitializeUserInteractionDialogData()
        {
            // Several types share text: RecoveryCableCommunicationFaultCase4 uses the Vasco error
            // text, Case3 and Case5 share the second connection error, and both ReviveCase4 types
            // share the Case4 text.
            userInteractionDialogMessages = new Dictionary<EnumFirmwareUpdateRecoveryUserActionType, string>
            {
                { EnumFirmwareUpdateRecoveryUserActionType.ReviveCase2, Resources.UPDATE_PHONE_REVIVE_CASE2_MESSAGE},
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryCableCommunicationFaultCase2, Resources.RECOVERY_CONNECTION_ERROR_MESSAGE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryVascoFault, Resources.RECOVERY_VASCO_ERROR_MESSAGE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryCableCommunicationFaultCase3, Resources.RECOVERY_CONNECTION_ERROR2_MESSAGE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryCableCommunicationFaultCase4, Resources.RECOVERY_VASCO_ERROR_MESSAGE },
                { EnumFirmwareUpdateRecoveryUserActionType.ReviveCase4Retry, Resources.UPDATE_PHONE_REVIVE_CASE4_MESSAGE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryCableCommunicationFaultCase5, Resources.RECOVERY_CONNECTION_ERROR2_MESSAGE },
                { EnumFirmwareUpdateRecoveryUserActionType.ReviveCase4ExitFlashing, Resources.UPDATE_PHONE_REVIVE_CASE4_MESSAGE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryPf1RetryInstruction, Resources.UPDATE_PHONE_RETRY_PF1_MESSAGE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryPf3RetryInstruction, Resources.UPDATE_PHONE_RETRY_PF3_MESSAGE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryPf1RemoveInstruction, Resources.UPDATE_PHONE_REMOVE_PF1_MESSAGE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryPf3RemoveInstruction, Resources.UPDATE_PHONE_REMOVE_PF3_MESSAGE },
            };

            userInteractionDialogTitles = new Dictionary<EnumFirmwareUpdateRecoveryUserActionType, string>
            {
                { EnumFirmwareUpdateRecoveryUserActionType.ReviveCase2, Resources.UPDATE_PHONE_REVIVE_CASE2_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryCableCommunicationFaultCase2, Resources.RECOVERY_CONNECTION_ERROR_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryVascoFault, Resources.RECOVERY_VASCO_ERROR_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryCableCommunicationFaultCase3, Resources.RECOVERY_CONNECTION_ERROR2_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryCableCommunicationFaultCase4, Resources.RECOVERY_VASCO_ERROR_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.ReviveCase4Retry, Resources.UPDATE_PHONE_REVIVE_CASE4_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryCableCommunicationFaultCase5, Resources.RECOVERY_CONNECTION_ERROR2_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.ReviveCase4ExitFlashing, Resources.UPDATE_PHONE_REVIVE_CASE4_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryPf1RetryInstruction, Resources.UPDATE_PHONE_RETRY_PF1_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryPf3RetryInstruction, Resources.UPDATE_PHONE_RETRY_PF3_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryPf1RemoveInstruction, Resources.UPDATE_PHONE_REMOVE_PF1_TITLE },
                { EnumFirmwareUpdateRecoveryUserActionType.RecoveryPf3RemoveInstruction, Resources.UPDATE_PHONE_REMOVE_PF3_TITLE },
            };
        }

        /// <summary>
        /// Answers a recovery prompt synchronously through the event args. For RecoveryVascoFault
        /// it shows the Vasco message and title with OK/Cancel. Any result except Cancel sets
        /// ContinueAction to true.
        /// </summary>
        private void HandleModelUserActionRequested(object sender, UserActionRequestEventArgs e)
        {
            string message = GetUserInteractionDialogMessage(e.ActionType);
            string caption = GetUserInteractionDialogTitle(e.ActionType);
            MessageBoxButtons buttons = GetUserInteractionDialogButtons(e.ActionType);

            DialogResult result = view.ShowUserInteractionDialog(message, caption, buttons);
            e.ContinueAction = result != DialogResult.Cancel;
        }

        /// <summary>
        /// Passes progress straight through; the view moves the call to its UI thread when needed.
        /// </summary>
        private void HandleModelProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            view.SetProgress(e.ProgressPercentage, e.Message, e.ProgressType);
        }

        private void HandleModelDownloadDataPackageCompleted(object sender, DownloadVariantPackageCompletedEventArgs e)
        {
            // Cancel is disabled before the wait, so the user cannot start a new confirmation
            // while the outcome is being decided.
            view.SetCancelButtonEnabled(false);

            // Blocks while a cancel confirmation is open; otherwise it returns at once, because
            // the event starts signaled.
            waitForCancelResultResetEvent.WaitOne();

            // A Yes or No answer counts as cancellation even when the model reports the download
            // as finished normally.
            bool cancelled = e.Cancelled || softwareUpdateCanceled;
            if (!cancelled && e.Error == null)
            {
                // The check repeats after Retry. Abort cancels with true and closes the dialog as
                // cancelled. Ignore moves on even though the charger is still not connected.
                while (!model.IsChargerConnected())
                {
                    DialogResult result = view.ShowUserInteractionDialog(
                        Resources.UPDATE_PHONE_CONNECT_CHARGER_MESSAGE,
                        Resources.UPDATE_PHONE_CONNECT_CHARGER_TITLE,
                        MessageBoxButtons.AbortRetryIgnore);

                    if (result == DialogResult.Abort)
                    {
                        model.CancelSoftwareUpdate(true);
                        HandleModelSoftwareUpdateCompleted(model, new SoftwareUpdateCompletedEventArgs(null, true));
                        return;
                    }

                    if (result == DialogResult.Ignore)
                    {
                        break;
                    }
                }

                // Same Abort/Retry/Ignore handling for the battery level, checked only after the
                // charger step.
                while (!model.IsBatteryLevelEnough())
                {
                    DialogResult result = view.ShowUserInteractionDialog(
                        Resources.UPDATE_PHONE_CHARGE_MESSAGE,
                        Resources.UPDATE_PHONE_CHARGE_TITLE,
                        MessageBoxButtons.AbortRetryIgnore);

                    if (result == DialogResult.Abort)
                    {
                        model.CancelSoftwareUpdate(true);
                        HandleModelSoftwareUpdateCompleted(model, new SoftwareUpdateCompletedEventArgs(null, true));
                        return;
                    }

                    if (result == DialogResult.Ignore)
                    {
                        break;
                    }
                }

                // Reached only when both checks passed or were ignored; the update's completion
                // event closes the dialog through HandleModelSoftwareUpdateCompleted.
                model.SoftwareUpdateAsync();
            }
            else
            {
                // Skipped when a Yes answer already closed the dialog; otherwise it closes with
                // the download error and cancel state, e.g. a No answer plus a normal download
                // gives error null and cancelled true.
                if (!completedEventRaised)
                {
                    HandleModelSoftwareUpdateCompleted(model, new SoftwareUpdateCompletedEventArgs(e.Error, cancelled));
                }
            }
        }

        /// <summary>
        /// Used both as the SoftwareUpdateCompleted handler and directly by the cancel paths; the
        /// error and cancel flag are stored on the view before it closes.
        /// </summary>
        private void HandleModelSoftwareUpdateCompleted(object sender, SoftwareUpdateCompletedEventArgs e)
        {
            view.SoftwareUpdateError = e.Error;
            view.Canceled = e.Cancelled;
            view.CloseSoftwareUpdateDialog();
        }
    }
}
