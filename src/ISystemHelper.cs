/*
 * Puts thread-pool queuing, registry reads and opening file streams behind one interface.
 */
using System.IO;
using System.Threading;

namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate
{
    internal interface ISystemHelper
    {
        void QueueUserWorkItem(WaitCallback waitCallback);

        string GetRegistryValue(string registryKey, string registryValue);

        Stream GetFileStream(string path);
    }
}
