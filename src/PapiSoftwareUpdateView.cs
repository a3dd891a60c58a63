namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate
{
    #region Using Directives

    using System;
    using System.Windows.Forms;
    using Nokia.CareSuite.ProductAdaptation;
    using Nokia.CareSuite.Reporting.ActionReporting;
    using Nokia.CareSuite.Reporting.FiReReporting;
    using Nokia.CareSuite.PlugIns.DataPackageDownload;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog;
    using Nokia.CareSuite.PlugIns.Policy;
    using Nokia.CareSuite.UI.Controls;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;
    using Nokia.CareSuite.DataPackages;
    using Nokia.RD.PlugIn.Attributes;

    #endregion

    #region PapiSoftwareUpdateView

    /// <summary>
    /// The user interface for software update plugin.
    /// </summary>
    [PlugIn]
    [Feature("Software Update", typeof(Resources), "Feature_DisplayName", "Feature_Icon")]
    [FeatureImplementation("PAPI")]
    public partial class PapiSoftwareUpdateView : PlugInArea, IPapiSoftwareUpdateView, IActivatable
    {
        #region Fields

        private readonly IPapi papi;

        private readonly IDataPackage dataPackage;

        private readonly IFiReReporting fiReReportSender;

        private readonly IDataPackageDownload dataPackageDownload;

        private readonly PapiSoftwareUpdatePresenter presenter;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PapiSoftwareUpdateView"/> class.
        /// </summary>
        /// <param name="papi">The PAPI object that provides product access.</param>
        /// <param name="dataPackage">The data package interface.</param>
        /// <param name="actionReportSender">The object that sends actions to report.</param>
        /// <param name="softwareUpdatePolicy">The object that is used to evaluate if device is eligible for 
        /// possible software update.</param>
        /// <param name="fiReReportSender">The object used for sending FiReReport messages</param>
        /// <param name="dataPackageDownload">The object used for data package downloading.</param>
        public PapiSoftwareUpdateView(
            IPapi papi,
            IDataPackage dataPackage,
            IActionReporting actionReportSender,
            ISoftwareUpdatePolicy softwareUpdatePolicy,
            IFiReReporting fiReReportSender,
            IDataPackageDownload dataPackageDownload)
        {
            // Controls must exist before the presenter is built below, because the presenter
            // receives this view and the view's setters write to these controls.
            this.InitializeComponent();

            this.PlugInName = Resources.Feature_DisplayName;
            this.papi = papi;
            this.dataPackage = dataPackage;
            this.fiReReportSender = fiReReportSender;
            this.dataPackageDownload = dataPackageDownload;
            
            // actionReportSender and softwareUpdatePolicy go only to the model. The view keeps its
            // own references to the other services because ShowSoftwareUpdateDialog needs them.
            IPapiSoftwareUpdateModel model = new PapiSoftwareUpdateModel(
                papi,
                dataPackage,
                actionReportSender,
                softwareUpdatePolicy);

            // Created last, so the presenter always gets a fully set up view.
            this.presenter = new PapiSoftwareUpdatePresenter(this, model);
        }

        #endregion

        #region Public Methods (from IPapiSoftwareUpdateView)

        /// <summary>
        /// Updates the current software version label value.
        /// </summary>
        /// <param name="currentSoftwareVersion">The value of current software version.</param>
        void IPapiSoftwareUpdateView.SetCurrentSoftwareVersionLabel(string currentSoftwareVersion)
        {
            // Callers may be on a worker thread, and WinForms controls may only be touched on the
            // thread that created them. The call is re-run on the UI thread, and this pass
            // returns. Invoke blocks the caller until that run is done.
            if (this.InvokeRequired)
            {
                // The cast is needed because the method is an explicit interface member.
                this.Invoke(new Action<string>(((IPapiSoftwareUpdateView)this).SetCurrentSoftwareVersionLabel), currentSoftwareVersion);
                return;
            }

            this.currentSoftwareVesionValue.Text = currentSoftwareVersion;
        }
         
        /// <summary>
        /// Updates the new software version label value.
        /// </summary>
        /// <param name="newSoftwareVersion">The value of new software version.</param>
        void IPapiSoftwareUpdateView.SetNewSoftwareVersionLabel(string newSoftwareVersion)
        {
            // Marshalled to the UI thread for the same reason as SetCurrentSoftwareVersionLabel.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string>(((IPapiSoftwareUpdateView)this).SetNewSoftwareVersionLabel), newSoftwareVersion);
                return;
            }

            this.newSoftwareVersionValue.Text = newSoftwareVersion;
        }

        /// <summary>
        /// Sets the start button state.
        /// </summary>
        /// <param name="softwareUpdateAvailable">if set to <c>true</c> enables software take action.
        /// Otherwise action will be disabled.</param>
        void IPapiSoftwareUpdateView.SetStartButtonState(bool softwareUpdateAvailable)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool>(((IPapiSoftwareUpdateView)this).SetStartButtonState), softwareUpdateAvailable);
                return;
            }

            // The designer starts the button disabled, so it stays off until an update is reported
            // as available.
            this.startButton.Enabled = softwareUpdateAvailable;
        }

        /// <summary>
        /// Starts the software update dialog. This method should preferably be called after the plugin has
        /// been activated.
        /// </summary>
        void IPapiSoftwareUpdateView.ShowSoftwareUpdateDialog()
        {
            // The dialog is modal, so a caller marshalled here stays blocked until the dialog
            // closes.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(((IPapiSoftwareUpdateView)this).ShowSoftwareUpdateDialog));
                return;
            }

            // The product is fetched from papi each time the dialog opens, not once at
            // construction.
            using (SoftwareUpdateDialogView dialog = new SoftwareUpdateDialogView(
                this.dataPackage.CurrentDataPackage, this.papi.GetProduct(), this.fiReReportSender, this.dataPackageDownload))
            {
                // ShowDialog returns only after the dialog closes. The error and Canceled values
                // therefore reflect the finished or stopped update.
                dialog.ShowDialog();
                // This is read inside the using block, so the result reaches the presenter before
                // the dialog is disposed.
                this.presenter.HandleSoftwareUpdateCompleted(dialog.SoftwareUpdateError, dialog.Canceled);
            }
        }

        /// <summary>
        /// Shows the software update successed dialog with given message.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="sucess">if set to <c>true</c> software update successed.</param>
        void IPapiSoftwareUpdateView.ShowSoftwareUpdateSucceeded(string message, bool sucess)
        {
            if (this.InvokeRequired)
            {
                // A lambda captures both arguments because MethodInvoker takes none.
                this.Invoke(new MethodInvoker(() => { ((IPapiSoftwareUpdateView)this).ShowSoftwareUpdateSucceeded(message, sucess); }));
                return;
            }

            // A false sucess selects Resources.Aborted. Failures that carry an exception go
            // through ShowSoftwareUpdateFailed instead.
            using (MessageDialog dlg = new MessageDialog(message, sucess ? Resources.Success : Resources.Aborted))
            {
                // Passing this as owner keeps the dialog modal over the plug-in.
                dlg.ShowDialog(this);
            }
        }

       /// <summary>
       /// Shows the sw update failed dialog.
       /// </summary>
       /// <param name="message">The message to show.</param>
       /// <param name="exception">the exception that caused the error.</param>
        void IPapiSoftwareUpdateView.ShowSoftwareUpdateFailed(string message, Exception exception)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => { ((IPapiSoftwareUpdateView)this).ShowSoftwareUpdateFailed(message, exception); }));
                return;
            }

            using (ExceptionDialog dlg = new ExceptionDialog(message, exception))
            {
                dlg.ShowDialog(this);
            }
        }

        #endregion

        #region IActivatable Members

        /// <summary>
        /// Called when plug-in is activated.
        /// </summary>
        void IActivatable.Activate()
        {
            // Both Activate and Deactivate are moved to the UI thread, so the presenter always
            // runs them there.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(((IActivatable)this).Activate));
                return;
            }

            this.presenter.Activate();
        }

        /// <summary>
        /// Called when plug-in is deactivated.
        /// </summary>
        void IActivatable.Deactivate()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(((IActivatable)this).Deactivate));
                return;
            }

            this.presenter.Deactivate();
        }

        #endregion

        #region User Interface Event Handlers

        /// <summary>
        /// Handles the software update button click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleSoftwareUpdateButtonClick(object sender, System.EventArgs e)
        {
            // Click is raised on the UI thread, so no marshalling is needed here.
            this.presenter.HandleSoftwareUpdateButtonClick();
        }

        #endregion
    }

    #endregion
}
