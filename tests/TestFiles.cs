/*
 * Test helpers that build a simulated phone, write VPL XML to temporary files, set the FlashDir
 * value in the machine registry and keep the reports a plug-in sends. Vpl wraps one or more
 * FlashImage fragments and passes the XML to Write, which returns the new file's path. Tests run
 * one at a time, so no two tests change the machine-wide FlashDir value at once.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Tests
{
    using System;
    using System.IO;
    using Microsoft.Win32;
    using Nokia.CareSuite.Reporting.ActionReporting;
    using Nokia.CareSuite.Reporting.FiReReporting;
    using Nokia.PhoneSimulator;
    using Nokia.ProductApi.EnergyManagement;

    /// <summary>Writes VPL files, the FlashDir setting and simulated phones for the tests.</summary>
    internal static class TestFiles
    {
        public static SimulatedPhone Phone(string swVersion, int rofsCount)
        {
            SimulatedPhone phone = new SimulatedPhone
            {
                SwVersion = swVersion,
                Type = "RM-788",
                Imsi = "244051234567890",
                SecuritySolution = "SD",
                BatteryRemaining = 7,
                BatteryMaximum = 7,
                ChargerStatus = EnumEnergyManagementChargerStatus.ConnectedWithNormalCable,
            };
            for (int i = 0; i < rofsCount; i++)
            {
                // ROFS keys start at 2, so rofsCount 2 adds key 2 with "1.0.0" and key 3 with
                // "1.0.1".
                phone.Rofs.Add(i + 2, "1.0." + i);
            }

            return phone;
        }

        /// <summary>Sets the FlashDir registry value that Care Suite's installer writes.</summary>
        public static void SetFlashDir(string path)
        {
            // CreateSubKey opens the key or creates it, and the using block disposes it after the
            // write.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Nokia Mobile Phones\TssShared\Common\FlashUpdate_CS"))
            {
                key.SetValue("FlashDir", path);
            }
        }

        public static string FlashImage(string rofsIndex, string version)
        {
            // Values are inserted without escaping, so they must already be valid XML text.
            return "<FlashImage><RofsIndex>" + rofsIndex + "</RofsIndex><Version>" + version + "</Version></FlashImage>";
        }

        public static string Vpl(string flashImages)
        {
            // Several concatenated FlashImage fragments all end up inside one File element.
            return Write("<VariantPackingList><Variant><FileList><File>" + flashImages + "</File></FileList></Variant></VariantPackingList>");
        }

        public static string Write(string content)
        {
            // A new GUID gives every call its own file name.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vpl");
            File.WriteAllText(path, content);
            return path;
        }
    }

    /// <summary>Keeps the last action report and FiRe report that the plug-in sent.</summary>
    internal sealed class TestReports : IActionReporting, IFiReReporting
    {
        public ActionReport ActionReport { get; private set; }

        public FiReReport FiReReport { get; private set; }

        public void Send(ActionReport report)
        {
            // Each call replaces the earlier report, and the property stays null until the first
            // send.
            this.ActionReport = report;
        }

        public void SendAsync(FiReReport report)
        {
            this.FiReReport = report;
        }
    }
}
