// Stand-in for the phone behind the Nokia Product API: one simulated phone that serves IProduct and the Product
// API interfaces that the plug-in casts it to, answering from the values that it is given. Its firmware update
// reports progress and can be set to fail or to ask for a user action, so that the recovery branches run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Nokia.ProductApi.CallControl;
using Nokia.ProductApi.EnergyManagement;
using Nokia.ProductApi.Firmware;
using Nokia.ProductApi.Framework;
using Nokia.ProductApi.Product;
using Nokia.ProductApi.ProductInformation;
using Nokia.ProductApi.Security;

namespace Nokia.PhoneSimulator
{
    public sealed class SimulatedPhone : IProduct, ProductInformation, IProductDetection3, IProductDetectionInformation3,
        IProductInfo8, ICallControl2, Sim, ITaFramework8, TaConfiguration, ITaDataPackageControl2, TaSecurity, SimLock,
        IEnergyManagement, IEnergyManagementCharging5, BatteryBar, IFirmwareUpdate7, IFlashingFiles3
    {
        private const int ErrorFail = unchecked((int)0x80004005);
        private bool stopped;

        public SimulatedPhone()
        {
            this.Rofs = new Dictionary<int, string>();
        }

        public event FirmwareUpdateProgressEventHandler OnProgressEvent;

        public event FirmwareUpdateUserActionRequestEventHandler OnUserActionRequest;

        /// <summary>Gets or sets the raw software version string, such as "V 10.0.1\n01-12-26\nRM-788".</summary>
        public string SwVersion { get; set; }

        public string ProductCode { get; set; }

        public string Type { get; set; }

        public string HwId { get; set; }

        public string Imei { get; set; }

        public string Imsi { get; set; }

        public string EnoVersion { get; set; }

        public string BasicProductCode { get; set; }

        /// <summary>Gets the ROFS versions by ROFS index; none means a single-ROFS phone.</summary>
        public IDictionary<int, string> Rofs { get; private set; }

        public int BatteryRemaining { get; set; }

        public int BatteryMaximum { get; set; }

        public EnumEnergyManagementChargerStatus ChargerStatus { get; set; }

        /// <summary>Gets or sets the security solution that the Product API configuration gives for this phone's type.</summary>
        public string SecuritySolution { get; set; }

        public int RdCertificationStatus { get; set; }

        /// <summary>Gets or sets the milliseconds that each step of a flash takes.</summary>
        public int StepDelay { get; set; }

        /// <summary>Gets or sets how many times ProgramPhone fails with <see cref="ProgramPhoneErrorCode"/>.</summary>
        public int ProgramPhoneFailures { get; set; }

        public int ProgramPhoneErrorCode { get; set; }

        /// <summary>Gets or sets how many times RecoverPhone fails with <see cref="RecoverPhoneErrorCode"/>.</summary>
        public int RecoverPhoneFailures { get; set; }

        public int RecoverPhoneErrorCode { get; set; }

        /// <summary>Gets or sets the user action that the next flash asks for, if any.</summary>
        public EnumFirmwareUpdateRecoveryUserActionType? UserActionRequest { get; set; }

        ProductInformation IProduct.ProductInformation { get { return this; } }

        object IProduct.CallControl { get { return this; } }

        object IProduct.TaFramework { get { return this; } }

        TaSecurity IProduct.TaSecurity { get { return this; } }

        object IProduct.EnergyManagement { get { return this; } }

        object IProduct.FirmwareUpdate { get { return this; } }

        ProductDetection ProductInformation.ProductDetection { get { return this; } }

        ProductInfo ProductInformation.ProductInfo { get { return this; } }

        ProductDetectionInformation ProductDetection.ProductDetectionInformation { get { return this; } }

        Sim ICallControl2.Sim { get { return this; } }

        TaConfiguration ITaFramework4.TaApiConfiguration { get { return this; } }

        ITaDataPackageControl2 ITaFramework8.TaDataPackageControl { get { return this; } }

        SimLock TaSecurity.SimLock { get { return this; } }

        object IEnergyManagement.EnergyManagementCharging { get { return this; } }

        int BatteryBar.Remaining { get { return this.BatteryRemaining; } }

        int BatteryBar.Maximum { get { return this.BatteryMaximum; } }

        /// <summary>Takes the version from the first line of a software version string, without its "V ".</summary>
        public string ParseSwVersion(string swVersion)
        {
            Match match = Regex.Match(swVersion ?? string.Empty, @"^(V )?(\d+(\.\d+)*)\s*(\n|$)");
            if (!match.Success)
            {
                throw new COMException("Software version cannot be parsed: " + swVersion, ErrorFail);
            }

            return match.Groups[2].Value;
        }

        public EnumVariantVersionCompareResult CompareVariantVersions(string firstVersion, string secondVersion)
        {
            int[] first = ParseNumbers(firstVersion);
            int[] second = ParseNumbers(secondVersion);
            for (int i = 0; i < Math.Max(first.Length, second.Length); i++)
            {
                int difference = (i < first.Length ? first[i] : 0).CompareTo(i < second.Length ? second[i] : 0);
                if (difference != 0)
                {
                    return difference < 0 ? EnumVariantVersionCompareResult.VVersionCompareResult_Smaller : EnumVariantVersionCompareResult.VVersionCompareResult_Bigger;
                }
            }

            return EnumVariantVersionCompareResult.VVersionCompareResult_Equal;
        }

        public string ReadSerialNumber(EnumInfoSerialNumber serialNumber)
        {
            return this.Imei;
        }

        public string ReadVersion2(EnumInfoVersion2 version)
        {
            return this.EnoVersion;
        }

        public string ReadProductionInfo(EnumInfoProduction productionInfo)
        {
            return this.BasicProductCode;
        }

        public RofsVersions ReadRofsVersions()
        {
            if (this.Rofs.Count == 0)
            {
                throw new COMException("The product has a single ROFS.", ErrorFail);
            }

            return new RofsVersionList(this.Rofs.Select(pair => (RofsVersion)new RofsVersionItem(pair.Key, pair.Value)));
        }

        public string ReadImsi()
        {
            return this.Imsi;
        }

        /// <summary>Answers an XPath query on the Product API configuration, which holds this phone's type and security solution.</summary>
        public string GetString(string query)
        {
            XmlDocument configuration = new XmlDocument();
            XmlElement product = (XmlElement)configuration.AppendChild(configuration.CreateElement("ProductApiConfiguration")).AppendChild(configuration.CreateElement("ProductConfiguration"));
            product.AppendChild(configuration.CreateElement("TypeDesignator")).InnerText = this.Type;
            product.AppendChild(configuration.CreateElement("SecuritySolution")).InnerText = this.SecuritySolution;
            XmlNode node = configuration.SelectSingleNode(query);
            if (node == null)
            {
                throw new COMException("No configuration value for " + query, ErrorFail);
            }

            return node.InnerText;
        }

        public int CheckRdCertification()
        {
            return this.RdCertificationStatus;
        }

        public BatteryBar GetBatteryBar()
        {
            return this;
        }

        public EnumEnergyManagementChargerStatus GetChargerStatus()
        {
            return this.ChargerStatus;
        }

        public void AddSearchPath(string path)
        {
            CheckExists(Directory.Exists(path), path);
        }

        public void SetFlashProgrammerSearchPath(string path)
        {
            CheckExists(Directory.Exists(path), path);
        }

        public void Start()
        {
            this.stopped = false;
        }

        public IFlashingFiles3 GetFlashingFiles(string vplPath)
        {
            CheckExists(File.Exists(vplPath), vplPath);
            return this;
        }

        public void ProgramPhone(IFlashingFiles3 flashingFiles)
        {
            if (this.UserActionRequest.HasValue && this.OnUserActionRequest != null)
            {
                int actionType = (int)this.UserActionRequest.Value;
                this.UserActionRequest = null;
                this.OnUserActionRequest(actionType);
            }

            this.Flash(this.ProgramPhoneFailures-- > 0, this.ProgramPhoneErrorCode);
        }

        public void RecoverPhone(IFlashingFiles3 flashingFiles, bool useProgramPhoneData)
        {
            this.Flash(this.RecoverPhoneFailures-- > 0, this.RecoverPhoneErrorCode);
        }

        public void SetUserResponse(EnumFirmwareUpdateRecoveryUserResponse userResponse)
        {
            this.stopped |= userResponse == EnumFirmwareUpdateRecoveryUserResponse.EnumFirmwareUpdateRecoveryUserResponseStop;
        }

        public void Stop()
        {
            this.stopped = true;
        }

        public void FinalizeProgramming()
        {
        }

        private static int[] ParseNumbers(string version)
        {
            try
            {
                return version.Split('.').Select(part => int.Parse(part, CultureInfo.InvariantCulture)).ToArray();
            }
            catch (FormatException)
            {
                throw new COMException("Not a variant version: " + version, ErrorFail);
            }
        }

        private static void CheckExists(bool exists, string path)
        {
            if (!exists)
            {
                throw new COMException("Not found: " + path, ErrorFail);
            }
        }

        private void Flash(bool fail, int errorCode)
        {
            if (this.stopped)
            {
                throw new COMException("The firmware update was stopped.", ErrorFail);
            }

            if (fail)
            {
                throw new COMException("Flashing failed.", errorCode);
            }

            for (int percentage = 0; percentage <= 100; percentage += 10)
            {
                if (this.OnProgressEvent != null)
                {
                    this.OnProgressEvent("Flashing", percentage, 100);
                }

                Thread.Sleep(this.StepDelay);
            }
        }

        private sealed class RofsVersionItem : RofsVersion
        {
            public RofsVersionItem(int id, string version)
            {
                this.Id = id;
                this.Version = version;
            }

            public int Id { get; private set; }

            public string Version { get; private set; }
        }

        private sealed class RofsVersionList : List<RofsVersion>, RofsVersions
        {
            public RofsVersionList(IEnumerable<RofsVersion> versions)
                : base(versions)
            {
            }
        }
    }
}
