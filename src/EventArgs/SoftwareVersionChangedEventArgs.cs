namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs
{
    #region Using Directives

    using System;

    #endregion

    #region SoftwareVersionChangedEventArgs

    /// <summary>
    /// Encapsulates new software version information.
    /// </summary>
    internal sealed class SoftwareVersionChangedEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftwareVersionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="softwareVersion">The available software version.</param>
        public SoftwareVersionChangedEventArgs(string softwareVersion)
        {
            // The string is stored as passed, with no null or empty check, so handlers should
            // expect either. It cannot change after construction.
            this.SoftwareVersion = softwareVersion;
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Gets the available software version.
        /// </summary>
        /// <value>The available software version.</value>
        public string SoftwareVersion { get; private set; }

        #endregion
    }

    #endregion
}
