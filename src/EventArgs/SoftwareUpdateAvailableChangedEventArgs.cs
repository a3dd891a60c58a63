namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs
{
    #region Using Directives

    using System;

    #endregion

    #region SoftwareUpdateAvailableChangedEventArgs

    /// <summary>
    /// Encapsulates a software update is available information.
    /// </summary>
    internal sealed class SoftwareUpdateAvailableChangedEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftwareUpdateAvailableChangedEventArgs"/> class.
        /// </summary>
        /// <param name="available">The available flag.</param>
        public SoftwareUpdateAvailableChangedEventArgs(bool available)
        {
            // The flag is fixed when the instance is built. Its private setter means no handler
            // can change it, so every subscriber to one raised event sees the same value.
            this.IsSoftwareUpdateAvailable = available;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is software update available.
        /// </summary>
        /// <value><c>true</c> if this instance is software update available; otherwise, <c>false</c>.</value>
        public bool IsSoftwareUpdateAvailable { get; private set; }

        #endregion
    }

    #endregion
}
