/*
 * Windows Forms dialog that hosts one update run. Its constructor builds the model from the data
 * package, product, reporting and download services, and hands itself and the model to a
 * presenter. Load and the Cancel button are forwarded to the presenter, which calls back through
 * the explicit ISoftwareUpdateDialogView members. Each of those members checks InvokeRequired and
 * re-invokes itself on the UI thread, so the presenter can call them from any thread. Once the
 * dialog closes, SoftwareUpdateError and Canceled hold the outcome the presenter set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Nokia.CareSuite.DataPackages;
using Nokia.CareSuite.PlugIns.DataPackageDownload;
using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;
using Nokia.CareSuite.Reporting.FiReReporting;
using Nokia.CareSuite.UI.Controls;
using Nokia.CareSuite.UI.Controls.Dialogs;
using Nokia.CareSuite.UI.Controls.WarningDialog;
using Nokia.ProductApi.Product;

namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog
{
    public partial class SoftwareUpdateDialogView : WorkerDialog, ISoftwareUpdateDialogView
    {
        /// <summary>
        /// Used only to forward the Load and Cancel handlers; the model's event subscriptions live
        /// in the presenter.
        /// </summary>
        private readonly SoftwareUpdateDialogPresenter presenter;

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Initialization code")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Initialization code")]
        public SoftwareUpdateDialogView(DataPackageInfo dataPackage, IProduct product, IFiReReporting fiReReporting, IDataPackageDownload dataPackageDownload)
        {
            InitializeComponent();

            // The model is built here, not passed in, so each dialog instance gets its own model
            // and presenter.
            SoftwareUpdateDialogModel model = new SoftwareUpdateDialogModel(dataPackage, product, fiReReporting, dataPackageDownload);
            presenter = new SoftwareUpdateDialogPresenter(this, model);
        }

        /// <summary>
        /// Set by the presenter just before closing; null when the run ended without an exception.
        /// </summary>
        public Exception SoftwareUpdateError { get; set; }

        public bool Canceled { get; set; }

        /// <summary>
        /// Invoke blocks until the UI thread has shown the prompt and returns the result boxed,
        /// hence the cast. The self-call goes through the interface because the member is
        /// implemented explicitly.
        /// </summary>
        DialogResult ISoftwareUpdateDialogView.ShowUserInteractionDialog(string message, string title, MessageBoxButtons buttons)
        {
            if (InvokeRequired)
            {
                return (DialogResult)Invoke(new ShowUserInteractionDialogCallback(((ISoftwareUpdateDialogView)this).ShowUserInteractionDialog), message, title, buttons);
            }

            // Shown modally with this form as owner, and disposed as soon as the user answers.
            using (WarningDialog dialog = new WarningDialog(message, title, buttons, Resources.Feature_Icon))
            {
                return dialog.ShowDialog(this);
            }
        }

        void ISoftwareUpdateDialogView.SetProgress(int progressPercentage, string message, ProgressType progressType)
        {
            if (InvokeRequired)
            {
                Invoke(new SetProgressCallback(((ISoftwareUpdateDialogView)this).SetProgress), progressPercentage, message, progressType);
                return;
            }

            // Completed and Faulted map to the matching bar state; Normal and any unlisted value
            // map to the normal state.
            status.ProgressBar.Value = progressPercentage;
            switch(progressType)
            {
                case ProgressType.Completed:
                    status.ProgressBar.ProgressBarState = ProgressBarState.Completed;
                    break;

                case ProgressType.Faulted:
                    status.ProgressBar.ProgressBarState = ProgressBarState.Faulted;
                    break;

                default:
                    status.ProgressBar.ProgressBarState = ProgressBarState.Normal;
                    break;
            }

            // A null or empty message keeps the previous text, so a caller can update only the
            // percentage.
            if (!string.IsNullOrEmpty(message))
            {
                status.ProgressBar.Text = message;
            }
        }

        void ISoftwareUpdateDialogView.CloseSoftwareUpdateDialog()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(((ISoftwareUpdateDialogView)this).CloseSoftwareUpdateDialog));
                return;
            }

            CloseWorkerDialog();
        }

        void ISoftwareUpdateDialogView.SetCancelButtonEnabled(bool enabled)
        {
            if (InvokeRequired)
            {
                // Action<bool> fits this one-argument void method, so no custom delegate is
                // needed.
                Invoke(new Action<bool>(((ISoftwareUpdateDialogView)this).SetCancelButtonEnabled), enabled);
                return;
            }

            cancelButton.Enabled = enabled;
        }

        private void HandleSoftwareUpdateDialogViewLoad(object sender, System.EventArgs e)
        {
            presenter.HandleSoftwareUpdateDialogViewLoad();
        }

        private void HandleCancelButtonClick(object sender, System.EventArgs e)
        {
            presenter.HandleCancelButtonClick();
        }

        /// <summary>
        /// Invoke needs a delegate of the exact signature; these two cover the three-argument
        /// members, while Action&lt;bool&gt; and MethodInvoker cover the others.
        /// </summary>
        private delegate void SetProgressCallback(int progressPercentage, string message, ProgressType progressType);

        private delegate DialogResult ShowUserInteractionDialogCallback(string message, string title, MessageBoxButtons buttons);
    }
}
