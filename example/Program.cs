/*
 * Starts a Windows Forms host around the software update view. It checks for three command-line
 * arguments and writes the executable's directory to the machine registry. It then builds a
 * simulated phone from the first argument and a data package from the other two, and passes both
 * to the view together with console reporting objects. The view is activated before the message
 * loop starts and deactivated when the form closes.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Example
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Nokia.CareSuite.DataPackages;
    using Nokia.CareSuite.PlugIns.DataPackageDownload;
    using Nokia.CareSuite.PlugIns.Policy;
    using Nokia.CareSuite.ProductAdaptation;
    using Nokia.CareSuite.Reporting.ActionReporting;
    using Nokia.CareSuite.Reporting.FiReReporting;
    using Nokia.PhoneSimulator;
    using Nokia.ProductApi.EnergyManagement;

    /// <summary>
    /// Does the host's part: sets the setting that Care Suite's installer writes, creates the stand-ins for Care
    /// Suite's services and a simulated phone, then creates, activates and shows the plug-in's view.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Usage: PapiSoftwareUpdateExample PHONE_VERSION VPL_PATH PACKAGE_VERSION
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // All three arguments are read by index below, so any other count exits early with
            // code 2.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: PapiSoftwareUpdateExample PHONE_VERSION VPL_PATH PACKAGE_VERSION");
                return 2;
            }

            // CreateSubKey opens the key if it exists or creates it; the using block releases the
            // handle once the value is written.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Nokia Mobile Phones\TssShared\Common\FlashUpdate_CS"))
            {
                key.SetValue("FlashDir", AppDomain.CurrentDomain.BaseDirectory);
            }

            // The first argument becomes the version line, e.g. "111.030.0609" gives "V
            // 111.030.0609\n01-12-26\nRM-788\n(c) Nokia", whose third line matches Type.
            SimulatedPhone phone = new SimulatedPhone
            {
                SwVersion = "V " + args[0] + "\n01-12-26\nRM-788\n(c) Nokia",
                Type = "RM-788",
                ProductCode = "059J9N0",
                BasicProductCode = "059J9M5",
                HwId = "1001",
                Imei = "356789012345678",
                Imsi = "244051234567890",
                EnoVersion = "12",
                SecuritySolution = "SD",
                BatteryRemaining = 6,
                BatteryMaximum = 7,
                ChargerStatus = EnumEnergyManagementChargerStatus.ConnectedWithNormalCable,
                StepDelay = 200,
            };
            phone.Rofs.Add(2, "111.030.0609");
            phone.Rofs.Add(3, "111.030.0609.006");

            Papi papi = new Papi { Product = phone };
            // GetFullPath resolves a relative package path against the current directory, e.g.
            // "pkg\a.vpl" from C:\work becomes C:\work\pkg\a.vpl.
            DataPackage dataPackage = new DataPackage { CurrentDataPackage = new DataPackageInfo(args[2], Path.GetFullPath(args[1])) };

            PapiSoftwareUpdateView view = new PapiSoftwareUpdateView(
                papi,
                dataPackage,
                new ConsoleActionReporting(),
                new SoftwareUpdatePolicy(),
                new ConsoleFiReReporting(),
                new DataPackageDownload { StepDelay = 200 });

            // ClientSize is taken from the view before docking, so the window opens at the view's
            // own size.
            using (Form host = new Form { Text = "Nokia Care Suite", ClientSize = view.Size })
            {
                view.Dock = DockStyle.Fill;
                host.Controls.Add(view);
                ((IActivatable)view).Activate();
                // Registered before Run, so the view is deactivated when the window closes.
                host.FormClosed += (sender, e) => ((IActivatable)view).Deactivate();
                Application.Run(host);
            }

            return 0;
        }
    }
}
