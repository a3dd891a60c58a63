namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs
{
    #region Using Directives

    using System;

    #endregion

    #region SoftwareUpdateCompletedEventArgs

    /// <summary>
    /// Encapsulates infromation about the completition of the software update.
    /// </summary>
    internal sealed class SoftwareUpdateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftwareUpdateCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="error">The in case of failure, an <see cref="System.Exception"/> describing the failure; 
        /// otherwise, null.</param>
        public SoftwareUpdateCompletedEventArgs(Exception error)
            : base(error, false, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftwareUpdateCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="error">The in case of failure, an <see cref="System.Exception"/> describing the failure; 
        /// otherwise, null.</param>
        /// <param name="canceled">True if the asynchronous operation was cancelled, otherwise false.</param>
        public SoftwareUpdateCompletedEventArgs(Exception error, bool canceled)
            : base(error, canceled, null)
        {
        }

        #endregion
    }

    #endregion
}
