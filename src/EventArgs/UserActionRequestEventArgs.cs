namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs
{
    #region Using Directives

    using System;
    using Nokia.ProductApi.Firmware;

    #endregion

    #region UserActionRequestEventArgs

    /// <summary>
    /// Encapsulates the user action information.
    /// </summary>
    internal sealed class UserActionRequestEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserActionRequestEventArgs"/> class.
        /// </summary>
        /// <param name="actionType">The type of the action.</param>
        public UserActionRequestEventArgs(EnumFirmwareUpdateRecoveryUserActionType actionType)
        {
            // Only ActionType is fixed here. ContinueAction starts false and is the one property a
            // handler can set, which is how an answer can travel back to the code that raised the
            // event.
            this.ActionType = actionType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the type of the action.
        /// </summary>
        /// <value>The type of the action.</value>
        public EnumFirmwareUpdateRecoveryUserActionType ActionType { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether continue action.
        /// </summary>
        /// <value><c>true</c> if continue action; otherwise, <c>false</c>.</value>
        public bool ContinueAction { get; set; }

        #endregion
    }

    #endregion
}
