namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs
{
    #region ProgressChangedEventArgs

    /// <summary>
    /// Encapsulates a message and its progress type.
    /// </summary>
    internal sealed class ProgressChangedEventArgs : System.ComponentModel.ProgressChangedEventArgs
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressChangedEventArgs"/> class.
        /// </summary>
        /// <param name="progressPercentage">The percentage.</param>
        /// <param name="message">The message.</param>
        /// <param name="progressType">Type of the progress.</param>
        public ProgressChangedEventArgs(int progressPercentage, string message, ProgressType progressType)
            : base(progressPercentage, null)
        {
            // The base class gets null as its user state, so handlers must read the text from
            // Message, not UserState. Both values are set only here, and the private setters keep
            // them fixed for every handler.
            this.Message = message;
            this.ProgressType = progressType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the type of the progress.
        /// </summary>
        /// <value>The type of the progress.</value>
        public ProgressType ProgressType { get; private set; }

        #endregion
    }

    #endregion
}
