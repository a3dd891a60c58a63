/*
 * Forwards the model's change events to the view's version labels and start button, and runs the
 * update dialog while model events are suppressed. The constructor subscribes to the model, and
 * Activate and Deactivate forward to it. isSoftwareUpdateOngoing stops Deactivate while the dialog
 * is open. HandleSoftwareUpdateCompleted shows the outcome in the view and then sends the action
 * report.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate
{
    using System;

    using Nokia.CareSuite.ProductAdaptation;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;

    /// <summary>
    /// Presenter in MVP pattern.
    /// </summary>
    internal class PapiSoftwareUpdatePresenter : IActivatable
    {
        /// <summary>User interface layout.</summary>
        private readonly IPapiSoftwareUpdateView view;

        /// <summary>Business logic of the plug-in.</summary>
        private readonly IPapiSoftwareUpdateModel model;

        /// <summary>Indicates whether Software Update operation is ongoing.</summary>
        private bool isSoftwareUpdateOngoing;

        public PapiSoftwareUpdatePresenter(IPapiSoftwareUpdateView view, IPapiSoftwareUpdateModel model)
        {
            this.model = model;
            this.view = view;
            // Subscribed once here and never removed, so the labels keep updating across
            // Deactivate and Activate.
            this.model.CurrentSoftwareVersionChanged += this.HandleCurrentSoftwareVersionChanged;
            this.model.NewSoftwareVersionChanged += this.HandleNewSoftwareVersionChanged;
            this.model.SoftwareUpdateAvailableChanged += this.HandleModelSoftwareUpdateAvailableChanged;
        }

        /// <summary>
        /// Handles the event triggered by Software Update button.
        /// </summary>
        public void HandleSoftwareUpdateButtonClick()
        {
            // PAPI events are paused for the whole dialog. The finally block restores them and
            // clears the flag even when the dialog throws.
            this.model.SuppressEvents();
            this.isSoftwareUpdateOngoing = true;

            try
            {
                this.view.ShowSoftwareUpdateDialog();
            }
            finally
            {
                // Software Update is complete or cancelled
                this.isSoftwareUpdateOngoing = false;
                this.model.RestoreEvents();
            }
        }

        /// <summary>
        /// Attach components and event handlers.
        /// </summary>
        public void Activate()
        {
            this.model.Activate();
        }

        /// <summary>
        /// Detach components and event handlers.
        /// </summary>
        public void Deactivate()
        {
            // Throwing here keeps the model subscribed while an update runs, since detaching then
            // would drop the state refresh that RestoreEvents triggers.
            if (this.isSoftwareUpdateOngoing)
            {
                throw new InvalidOperationException(Resources.InvalidOperationException_ErrorMessage_CouldNotDeactivatePlugInWhenSoftwareUpdateIsOngoing);
            }

            this.model.Deactivate();
        }

        /// <summary>
        /// Uses the same precedence as the model's report: cancel first, then success when there is
        /// no error. A cancel is shown through ShowSoftwareUpdateSucceeded with false.
        /// </summary>
        public void HandleSoftwareUpdateCompleted(Exception softwareUpdateError, bool canceled)
        {
            if (canceled)
            {
                this.view.ShowSoftwareUpdateSucceeded(Resources.SoftwareUpdateCanceledMessage, false);
            }
            else if (softwareUpdateError == null)
            {
                this.view.ShowSoftwareUpdateSucceeded(Resources.SoftwareUpdateCompletedMessage, true);
            }
            else
            {
                this.view.ShowSoftwareUpdateFailed(Resources.SoftwareUpdateFailedMessage, softwareUpdateError);
            }

            this.model.SendActionReport(softwareUpdateError, canceled);

        }

        private void HandleModelSoftwareUpdateAvailableChanged(object sender, EventArgs.SoftwareUpdateAvailableChangedEventArgs e)
        {
            this.view.SetStartButtonState(e.IsSoftwareUpdateAvailable);
        }

        private void HandleNewSoftwareVersionChanged(object sender, EventArgs.SoftwareVersionChangedEventArgs e)
        {
            // Null or empty, such as the model's cleared value, shows the not-available text
            // instead of a blank label.
            string softwareVersion = !string.IsNullOrEmpty(e.SoftwareVersion) ? e.SoftwareVersion : Resources.PapiSoftwareUpdate_SoftwareNotAvailable;
            this.view.SetNewSoftwareVersionLabel(softwareVersion);
        }

        private void HandleCurrentSoftwareVersionChanged(object sender, EventArgs.SoftwareVersionChangedEventArgs e)
        {
            string softwareVersion = !string.IsNullOrEmpty(e.SoftwareVersion) ? e.SoftwareVersion : Resources.PapiSoftwareUpdate_SoftwareNotAvailable;
            this.view.SetCurrentSoftwareVersionLabel(softwareVersion);
        }
    }
}
