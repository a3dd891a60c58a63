/*
 * Contract for the main update model: it raises events when the current version, new version or
 * update availability changes, lets callers pause and resume those events, and sends an action
 * report.
 */
using System;
using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.EventArgs;
using Nokia.CareSuite.PlugIns.Policy;

namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate
{
    internal interface IPapiSoftwareUpdateModel : IActivatable
    {
        event EventHandler<SoftwareVersionChangedEventArgs> CurrentSoftwareVersionChanged;

        event EventHandler<SoftwareVersionChangedEventArgs> NewSoftwareVersionChanged;

        event EventHandler<SoftwareUpdateAvailableChangedEventArgs> SoftwareUpdateAvailableChanged;

        void SuppressEvents();

        void RestoreEvents();

        void SendActionReport(Exception exception, bool canceled);
    }
}
