/*
 * Tracks the connected product's software version, the version in the current data package, and
 * whether an update may start, and raises a change event for each so listeners can refresh.
 * Activate subscribes to PAPI state and data package changes, then runs both handlers once so the
 * values are filled in at once. Both handlers share the product, the two version strings and the
 * ROFS flag. They refresh versions first, then ROFS support, then availability, because
 * CheckSoftwareUpdateAvailable reads all of these. SuppressEvents and RestoreEvents bracket an
 * update, pausing PAPI events and then re-reading state.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate
{
    using System;
    using System.Runtime.InteropServices;

    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.ProductAdaptation;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.MultiRofs;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;
    using Nokia.CareSuite.Reporting.ActionReporting;
    using Nokia.CareSuite.DataPackages;
    using Nokia.CareSuite.PlugIns.Policy;
    using Nokia.ProductApi.Product;
    using Nokia.ProductApi.ProductInformation;

    /// <summary>
    /// Model in MVP pattern.
    /// </summary>
    internal sealed class PapiSoftwareUpdateModel : IPapiSoftwareUpdateModel, IActivatable
    {
        /// <summary>Common Product Adaptation interface.</summary>
        private readonly IPapi papi;

        /// <summary>Sender interface for action reports.</summary>
        private readonly IActionReporting actionReportSender;

        /// <summary>
        /// Decides whether the current and new version pair may be used; consulted only in
        /// CheckSoftwareUpdateAvailable.
        /// </summary>
        private readonly ISoftwareUpdatePolicy softwareUpdatePolicy;

        private readonly IDataPackage dataPackage;

        private readonly ISystemHelper systemHelper;

        /// <summary>
        /// Built in the constructor from the system helper; reads ROFS versions from the product
        /// and from a VPL path and compares them.
        /// </summary>
        private readonly MultiRofsComparer multiRofsComparer;

        /// <summary>
        /// Null while PAPI is not ready; assigned only in HandlePapiStateChanged.
        /// </summary>
        private IProduct product;

        /// <summary>
        /// Starts empty, so assigning an empty string first raises no event because the setters
        /// fire only on a real change.
        /// </summary>
        private string currentSoftwareVersion = string.Empty;

        private string newSoftwareVersion = string.Empty;

        private bool softwareUpdateAvailable;

        public PapiSoftwareUpdateModel(IPapi papi, IDataPackage dataPackage, IActionReporting actionReportSender, ISoftwareUpdatePolicy softwareUpdatePolicy)
            : this(papi, dataPackage, actionReportSender, softwareUpdatePolicy, new SystemHelper()) { }

        internal PapiSoftwareUpdateModel(IPapi papi, IDataPackage dataPackage, IActionReporting actionReportSender, ISoftwareUpdatePolicy softwareUpdatePolicy, ISystemHelper systemHelper)
        {
            this.papi = papi;
            this.dataPackage = dataPackage;
            this.actionReportSender = actionReportSender;
            this.softwareUpdatePolicy = softwareUpdatePolicy;
            this.systemHelper = systemHelper;
            this.multiRofsComparer = new MultiRofsComparer(this.systemHelper);
        }

        public event EventHandler<EventArgs.SoftwareVersionChangedEventArgs> CurrentSoftwareVersionChanged;

        public event EventHandler<EventArgs.SoftwareVersionChangedEventArgs> NewSoftwareVersionChanged;

        public event EventHandler<EventArgs.SoftwareUpdateAvailableChangedEventArgs> SoftwareUpdateAvailableChanged;

        internal string CurrentSoftwareVersion
        {
            get
            {
                return this.currentSoftwareVersion;
            }

            set
            {
                // Assigning an equal value raises nothing, so handlers that re-run with unchanged
                // data do not spam listeners.
                if (this.currentSoftwareVersion != value)
                {
                    this.currentSoftwareVersion = value;
                    this.OnCurrentSoftwareVersionChanged(new EventArgs.SoftwareVersionChangedEventArgs(value));
                }
            }
        }

        internal string NewSoftwareVersion
        {
            get
            {
                return this.newSoftwareVersion;
            }

            set
            {
                if (this.newSoftwareVersion != value)
                {
                    this.newSoftwareVersion = value;
                    this.OnNewSoftwareVersionChanged(new EventArgs.SoftwareVersionChangedEventArgs(value));
                }
            }
        }

        /// <summary>
        /// Holds the last UpdateRofsInformation result and raises no event; it reaches listeners
        /// only through CheckSoftwareUpdateAvailable.
        /// </summary>
        internal bool RofsSupportSoftwareUpdate { get; set; }

        internal bool SoftwareUpdateAvailable
        {
            get
            {
                return this.softwareUpdateAvailable;
            }

            set
            {
                if (this.softwareUpdateAvailable != value)
                {
                    this.softwareUpdateAvailable = value;
                    this.OnSoftwareUpdateAvailableChanged(new EventArgs.SoftwareUpdateAvailableChangedEventArgs(value));
                }
            }
        }


        /// <summary>
        /// Attach model to <see cref="IProduct"/>.
        /// </summary>
        public void Activate()
        {
            // Subscribing before reading the current state means a change arriving in between is
            // still handled, at worst twice.
            this.papi.StateChanged += this.HandlePapiStateChanged;
            this.dataPackage.CurrentDataPackageChanged += this.HandleDataPackageCurrentDataPackageChanged;

            // Get current status from PAPI
            var currentPapiState = this.papi.GetState();
            // The same state is passed as old and new because the handler only reads NewState.
            this.HandlePapiStateChanged(this.papi, new PapiStateChangedEventArgs(currentPapiState, currentPapiState));
            // Runs after the PAPI replay so the product is already set when the ROFS comparison
            // and availability check run.
            this.HandleDataPackageCurrentDataPackageChanged(this.dataPackage, new DataPackageEventArgs(this.dataPackage.CurrentDataPackage));
        }

        /// <summary>
        /// Detach model from the product.
        /// </summary>
        public void Deactivate()
        {
            // Product and version values are left as they are; they refresh on the next Activate.
            this.papi.StateChanged -= this.HandlePapiStateChanged;
            this.dataPackage.CurrentDataPackageChanged -= this.HandleDataPackageCurrentDataPackageChanged;
        }

        public void SuppressEvents()
        {
            this.papi.SuppressEvents();
        }

        /// <summary>
        /// Events are resumed before Refresh so a state change that the refresh produces can reach
        /// HandlePapiStateChanged.
        /// </summary>
        public void RestoreEvents()
        {
            this.papi.ResumeEvents();
            this.papi.Refresh();
        }

        /// <summary>
        /// Cancel wins over an exception: canceled true with a non-null exception reports only the
        /// cancel message. Cancel and failure are both sent with ActionStatus.Progress; only
        /// success uses ActionStatus.Success.
        /// </summary>
        public void SendActionReport(Exception exception, bool canceled)
        {
            if (canceled)
            {
                this.actionReportSender.Send(new ActionReport("PapiSoftwareUpdate", "Software Update", ActionStatus.Progress, Resources.SoftwareUpdateCanceledMessage));
            }
            else if (exception == null)
            {
                this.actionReportSender.Send(new ActionReport("PapiSoftwareUpdate", "Software Update", ActionStatus.Success, Resources.SoftwareUpdateCompletedMessage));
            }
            else
            {
                this.actionReportSender.Send(new ActionReport(
                    "PapiSoftwareUpdate",
                    "Software Update",
                    ActionStatus.Progress,
                    exception,
                    Resources.SoftwareUpdateFailedMessage));
            }
        }

        /// <summary>
        /// Sets RofsSupportSoftwareUpdate to false with no data package, to the comparer's verdict
        /// normally, to true when the product does not support multi-ROFS, and to false after
        /// logging an InvalidOperationException. Other exceptions propagate to the caller.
        /// </summary>
        internal void UpdateRofsInformation()
        {
            try
            {
                var dataPackageInfo = this.dataPackage.CurrentDataPackage;

                if (dataPackageInfo == null)
                {
                    this.RofsSupportSoftwareUpdate = false;
                    return;
                }

                var versionsInProduct = this.multiRofsComparer.ReadRofsVersionsFromProduct(this.product);
                var versionsInDataPackage = this.multiRofsComparer.ReadRofsVersionsFromVpl(dataPackageInfo.VplPath);
                this.RofsSupportSoftwareUpdate = this.multiRofsComparer.CanSoftwareUpdate(versionsInProduct, versionsInDataPackage);
            }
            catch (MultiRofsNotSupportedException)
            {
                // Without multi-ROFS there is nothing to compare, so ROFS does not block the
                // update and the policy check decides.
                this.RofsSupportSoftwareUpdate = true;
            }
            catch (InvalidOperationException ex)
            {
                Tracer<PapiSoftwareUpdateModel>.WriteError(ex, "Reading ROFS information failed.");
                this.RofsSupportSoftwareUpdate = false;
            }
        }

        /// <summary>
        /// Attach model to the product.
        /// </summary>
        private void HandlePapiStateChanged(object sender, PapiStateChangedEventArgs e)
        {
            // Order matters: the product must be set before the version read, and the version and
            // ROFS flag before the availability check.
            if (e.NewState.IsReady)
            {
                this.product = this.papi.GetProduct();

                this.ReadCurrentSoftwareVersion();
                this.UpdateRofsInformation();
                this.CheckSoftwareUpdateAvailable();
            }
            else
            {
                // NewSoftwareVersion and the ROFS flag are kept, but availability stays false
                // until the product is ready again, because the availability check requires a
                // product.
                this.product = null;
                this.CurrentSoftwareVersion = Resources.ErrorReadingProductSoftwareVersion;
                this.SoftwareUpdateAvailable = false;
            }
        }

        private void HandleDataPackageCurrentDataPackageChanged(object sender, DataPackageEventArgs e)
        {
            if (e.DataPackageInfo != null)
            {
                // The new version is set before the availability check, which passes it to the
                // policy.
                this.NewSoftwareVersion = e.DataPackageInfo.SoftwareVersion;
                this.UpdateRofsInformation();
                this.CheckSoftwareUpdateAvailable();
            }
            else
            {
                // An empty version makes the presenter show its not-available text.
                this.NewSoftwareVersion = string.Empty;
                this.SoftwareUpdateAvailable = false;
            }
        }

        /// <summary>
        /// Read current software version. 
        /// </summary>
        private void ReadCurrentSoftwareVersion()
        {
            // Called only after product is assigned in the ready branch. A failed raw read shows
            // the error text; a failed parse falls back to the raw unparsed string.
            string readSwVersion;

            try
            {
                readSwVersion = product.ProductInformation.ProductDetection.ProductDetectionInformation.SwVersion;
            }
            catch (COMException ex)
            {
                Tracer<PapiSoftwareUpdateModel>.WriteError(ex);
                this.CurrentSoftwareVersion = Resources.ErrorReadingProductSoftwareVersion;
                return;
            }

            try
            {
                var detection = (IProductDetection3)product.ProductInformation.ProductDetection;
                this.CurrentSoftwareVersion = detection.ParseSwVersion(readSwVersion);
            }
            catch (COMException ex)
            {
                Tracer<PapiSoftwareUpdateModel>.WriteError(ex);
                this.CurrentSoftwareVersion = readSwVersion;
            }
        }

        private void CheckSoftwareUpdateAvailable()
        {
            // Every check must pass for true. Any failing check sets false and returns, so later
            // checks are skipped.
            if (this.product == null || this.dataPackage.CurrentDataPackage == null)
            {
                this.SoftwareUpdateAvailable = false;
                return;
            }

            // CurrentSoftwareVersion may hold the error text from a failed read; the policy
            // receives it as given.
            if (!this.softwareUpdatePolicy.CanUseDataPackage(this.CurrentSoftwareVersion, this.NewSoftwareVersion))
            {
                this.SoftwareUpdateAvailable = false;
                return;
            }

            if (!this.RofsSupportSoftwareUpdate)
            {
                this.SoftwareUpdateAvailable = false;
                return;
            }

            this.SoftwareUpdateAvailable = true;
        }
        private void OnCurrentSoftwareVersionChanged(EventArgs.SoftwareVersionChangedEventArgs e)
        {
            // Copying the delegate to a local keeps an unsubscribe between the null check and the
            // call from invoking null.
            EventHandler<EventArgs.SoftwareVersionChangedEventArgs> handler = this.CurrentSoftwareVersionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnNewSoftwareVersionChanged(EventArgs.SoftwareVersionChangedEventArgs e)
        {
            EventHandler<EventArgs.SoftwareVersionChangedEventArgs> handler = this.NewSoftwareVersionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnSoftwareUpdateAvailableChanged(EventArgs.SoftwareUpdateAvailableChangedEventArgs e)
        {
            EventHandler<EventArgs.SoftwareUpdateAvailableChangedEventArgs> handler = this.SoftwareUpdateAvailableChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
