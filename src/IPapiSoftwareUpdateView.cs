/*
 * Contract for the main view: it sets both version labels and the start button state, opens the
 * update dialog, and shows success or failure messages.
 */
using System;

namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate
{
    internal interface IPapiSoftwareUpdateView
    {
        void SetCurrentSoftwareVersionLabel(string currentSoftwareVersion);

        void SetNewSoftwareVersionLabel(string newSoftwareVersion);

        void SetStartButtonState(bool softwareUpdateAvailable);

        void ShowSoftwareUpdateDialog();

        void ShowSoftwareUpdateSucceeded(string message, bool sucess);

        void ShowSoftwareUpdateFailed(string message, Exception exception);
    }
}
