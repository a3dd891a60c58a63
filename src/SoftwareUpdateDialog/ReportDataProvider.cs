/*
 * Gathers product, timing and failure details for a firmware update report and exposes them as
 * read-only properties. SetProductData reads identifiers and versions from the product's COM
 * interfaces. Each read goes through a helper that logs a COMException and substitutes an empty
 * string or a code, and the package version is then graded against the product's current version.
 * SetDurations and SetErrorData fill the timing and failure fields on their own, and a nonzero
 * result code is turned into text from a fixed table the constructor builds. COM references held
 * in local variables are released in finally blocks through a helper that tolerates null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Nokia.CareSuite.DataPackages;
using Nokia.CareSuite.Diagnostics;
using Nokia.CareSuite.Reporting.FiReReporting;
using Nokia.ProductApi.CallControl;
using Nokia.ProductApi.Framework;
using Nokia.ProductApi.ProductInformation;
using Nokia.ProductApi.Product;
using Nokia.ProductApi.Security;


namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog
{
    internal class ReportDataProvider : IReportDataProvider
    {
        /// <summary>
        /// Maps the result codes given to SetErrorData to report texts; FillUriDescriptions fills
        /// it from the constructor and GetUriDescription only reads it afterward.
        /// </summary>
        private readonly Dictionary<int, string> uriDescriptions = new Dictionary<int, string>();


        public ReportDataProvider()
        {
            FillUriDescriptions();
        }


        // ==================================================================================================


        #region -------------------- Public Variables - IReportDataProvider --------------------


        public int ApiError { get; private set; }

        public string ApiErrorMessage { get; private set; }

        public string ProductType { get; private set; }

        public string ProductCode { get; private set; }

        public string BasicProductCode { get; private set; }

        public string DebugInformation { get; private set; }

        public string EnoSoftwareVersion { get; private set; }

        /// <summary>
        /// Set by CompareSoftwareVersions: Unknown when either version string is empty or the
        /// comparison raises a COMException.
        /// </summary>
        public FirmwareGrading FirmwareGrading { get; private set; }

        public string FlashDevice { get; private set; }

        public string FlashDeviceInfo { get; private set; }

        public string HardwareId { get; private set; }

        public string Imei { get; private set; }

        public string Imsi { get; private set; }

        public string MultiRofsVersions { get; private set; }

        public string NewFirmwareVersion { get; private set; }

        public string NewLanguagePackage { get; private set; }

        public string OldFirmwareVersion { get; private set; }

        public string OldLanguagePackage { get; private set; }

        public string OldProductMode { get; private set; }

        public string RDCertificationInfo { get; private set; }

        public string SelftestResults { get; private set; }

        public long DownloadDuration { get; private set; }

        public long UpdateDuration { get; private set; }

        /// <summary>
        /// Computed on every read from the two values stored by SetDurations; for example 1200 and
        /// 3400 give 4600, in whatever unit the caller used.
        /// </summary>
        public long OperationDuration
        {
            get { return DownloadDuration + UpdateDuration; }
        }

        /// <summary>
        /// Result code stored by SetErrorData; zero makes the description depend on the exception
        /// type instead of the table.
        /// </summary>
        public int Uri { get; private set; }

        public string UriDescription { get; private set; }


        #endregion


        // ==================================================================================================


        #region -------------------- Methods Called by SwUpdate Plugin --------------------


        public void SetProductData(IProduct product, DataPackageInfo dataPackage)
        {
            // Declared outside the try so the finally block can release whichever objects were
            // obtained before a failure; the rest stay null and ReleaseComObject skips them.
            ProductInformation productInformation = null;
            ProductDetection productDetection = null;
            IProductDetectionInformation3 productDetectionInformation = null;
            ProductInfo productInfo = null;
            ICallControl2 callControl = null;

            try
            {
                productInformation = product.ProductInformation;
                productDetection = productInformation.ProductDetection;
                // These explicit casts throw InvalidCastException when the object lacks the
                // interface, which no helper catches, so it leaves SetProductData after the
                // finally block runs.
                productDetectionInformation = (IProductDetectionInformation3)productDetection.ProductDetectionInformation;
                productInfo = productInformation.ProductInfo;
                callControl = (ICallControl2)product.CallControl;

                // Each Read helper catches only COMException and returns a fallback, so one
                // unreadable field does not stop the remaining fields from being filled.
                BasicProductCode = ReadBasicProductCode(productInfo);

                string eno = ReadEnoSoftwareVersion(productInfo);
                // The prefix is added only when a value was read: "x" becomes "APE Test x", while
                // an empty result stays empty.
                EnoSoftwareVersion = (String.IsNullOrEmpty(eno) ? String.Empty : String.Format(CultureInfo.InvariantCulture, "APE Test {0}", eno));

                HardwareId = ReadHardwareId(productDetectionInformation);

                Imei = ReadImei(productInfo);

                string imsi = ReadImsi(callControl);
                // Keeps only the first six characters: a 15-character value such as
                // "123456789012345" becomes "123456", and shorter values pass through unchanged.
                Imsi = (imsi.Length > 6 ? imsi.Substring(0, 6) : imsi);

                // Fields this provider does not read from the product are set to empty strings
                // rather than left null.
                FlashDevice = string.Empty;
                FlashDeviceInfo = string.Empty;

                NewLanguagePackage = string.Empty;

                OldFirmwareVersion = ReadSoftwareVersion(productDetectionInformation);

                // The new version comes from the data package, not from the product.
                NewFirmwareVersion = dataPackage.SoftwareVersion;

                // Must run after both version properties are assigned, since it grades the package
                // version against the product's current one.
                FirmwareGrading = CompareSoftwareVersions(product, OldFirmwareVersion, NewFirmwareVersion);

                MultiRofsVersions = string.Empty;

                OldLanguagePackage = string.Empty;

                OldProductMode = string.Empty;

                ProductCode = ReadProductCode(productDetectionInformation);

                ProductType = ReadProductType(productDetectionInformation);

                // Depends on ProductType being read first, because that value selects the
                // configuration entry that is queried.
                RDCertificationInfo = ReadRDCertificationInfo(ProductType, product);

                SelftestResults = string.Empty;
            }
            finally
            {
                // Released in the reverse order of acquisition.
                ReleaseComObject(callControl);
                ReleaseComObject(productInfo);
                ReleaseComObject(productDetectionInformation);
                ReleaseComObject(productDetection);
                ReleaseComObject(productInformation);
            }
        }

        public void SetDurations(long downloadDuration, long updateDuration)
        {
            DownloadDuration = downloadDuration;
            UpdateDuration = updateDuration;
        }
       
        public void SetErrorData(Exception error, int uri)
        {
            Uri = uri;

            // Only a COMException supplies ApiError and ApiErrorMessage; any other exception, or
            // null, leaves 0 and an empty message, though DebugInformation still records a
            // non-null exception.
            COMException comError = error as COMException;
            ApiError = comError != null ? comError.ErrorCode : 0;
            ApiErrorMessage = comError != null ? comError.Message : string.Empty;
            // Caps the message at 400 characters.
            if (ApiErrorMessage.Length > 400)
            {
                ApiErrorMessage = ApiErrorMessage.Substring(0, 400);
            }

            // Message and stack trace are joined without a separator and then capped at 2000
            // characters.
            DebugInformation = error != null ? error.Message + error.StackTrace : string.Empty;
            if (DebugInformation.Length > 2000)
            {
                DebugInformation = DebugInformation.Substring(0, 2000);
            }

            // A nonzero code takes precedence over the exception: 322 with a COMException gives
            // "Recovery flashing failed", 0 with a COMException gives the unhandled PAPI text, and
            // 0 with null gives an empty string.
            if (Uri != 0)
            {
                UriDescription = GetUriDescription();
            }
            else if (comError != null)
            {
                UriDescription = "Failed because of unhandled PAPI exception";
            }
            else if (error != null)
            {
                UriDescription = "Failed because of unhandled unknown exception";
            }
            else
            {
                UriDescription = string.Empty;
            }
        }


        #endregion


        // ==================================================================================================


        #region -------------------- Utility Methods --------------------
      
        private static FirmwareGrading CompareSoftwareVersions(IProduct product, string oldFirmwareVersion, string newFirmwareVersion)
        {
            ITaFramework8 framework = null;
            ProductInformation productInformation = null;
            IProductDetection3 productDetection = null;
            ITaDataPackageControl2 dataPackageControl = null;

            // Returns before any COM interface is obtained, so the finally block releases only
            // nulls on this path.
            if (string.IsNullOrEmpty(oldFirmwareVersion) || string.IsNullOrEmpty(newFirmwareVersion))
            {
                return FirmwareGrading.Unknown;
            }

            try
            {
                framework = (ITaFramework8)product.TaFramework;
                productInformation = product.ProductInformation;
                productDetection = (IProductDetection3)productInformation.ProductDetection;

                // Both raw version strings are normalized by product detection before being
                // compared.
                string oldFirmwareVersionParsed = productDetection.ParseSwVersion(oldFirmwareVersion);
                string newFirmwareVersionParsed = productDetection.ParseSwVersion(newFirmwareVersion);

                dataPackageControl = framework.TaDataPackageControl;
                EnumVariantVersionCompareResult compareResult = dataPackageControl.CompareVariantVersions(oldFirmwareVersionParsed, newFirmwareVersionParsed);

                // The old version is the first argument: Smaller maps to New, Bigger maps to Old,
                // Equal maps to Same, and any other result maps to Unknown.
                switch (compareResult)
                {
                    case EnumVariantVersionCompareResult.VVersionCompareResult_Smaller: return FirmwareGrading.New;
                    case EnumVariantVersionCompareResult.VVersionCompareResult_Bigger: return FirmwareGrading.Old;
                    case EnumVariantVersionCompareResult.VVersionCompareResult_Equal: return FirmwareGrading.Same;
                    default: return FirmwareGrading.Unknown;
                }
            }
            catch (COMException e)
            {
                Tracer<ReportDataProvider>.WriteInformation(e, "Could not compare software versions: old: \"{0}\", new:\"{1}\"", oldFirmwareVersion, newFirmwareVersion);
                return FirmwareGrading.Unknown;
            }
            finally
            {
                ReleaseComObject(dataPackageControl);
                ReleaseComObject(productDetection);
                ReleaseComObject(productInformation);
                ReleaseComObject(framework);
            }
        }

        /// <summary>
        /// This helper and the ones below share one shape: a single property or call whose
        /// COMException is logged at information level and turned into an empty string.
        /// </summary>
        private static string ReadSoftwareVersion(IProductDetectionInformation3 productDetectionInformation)
        {
            try
            {
                return productDetectionInformation.SwVersion;
            }
            catch (COMException e)
            {
                Tracer<ReportDataProvider>.WriteInformation(e, "Could not read software version from product");
                return string.Empty;
            }
        }

        private static string ReadProductCode(IProductDetectionInformation3 productDetectionInformation)
        {
            try
            {
                return productDetectionInformation.ProductCode;
            }
            catch (COMException e)
            {
                Tracer<ReportDataProvider>.WriteInformation(e, "Could not read product code");
                return string.Empty;
            }
        }

        private static string ReadProductType(IProductDetectionInformation3 productDetectionInformation)
        {
            try
            {
                return productDetectionInformation.Type;
            }
            catch (COMException e)
            {
                Tracer<ReportDataProvider>.WriteInformation(e, "Could not read product type");
                return string.Empty;
            }
        }

        private static string ReadHardwareId(IProductDetectionInformation3 productDetectionInformation)
        {
            try
            {
                return productDetectionInformation.HwId;
            }
            catch (COMException e)
            {
                Tracer<ReportDataProvider>.WriteInformation(e, "Could not read hardware id");
                return string.Empty;
            }
        }

        /// <summary>
        /// The empty-string fallback keeps the Length check in SetProductData from seeing null on a
        /// COM failure.
        /// </summary>
        private static string ReadImsi(ICallControl2 callControl)
        {
            try
            {
                return callControl.Sim.ReadImsi();
            }
            catch (COMException e)
            {
                Tracer<ReportDataProvider>.WriteInformation(e, "Could not read imsi number");
                return string.Empty;
            }
        }

        private static string ReadImei(ProductInfo productInfo)
        {
            try
            {
                // Reads the serial number of the IMEI kind from product info.
                return productInfo.ReadSerialNumber(EnumInfoSerialNumber.ISerialNumber_Imei);
            }
            catch (COMException e)
            {
                Tracer<ReportDataProvider>.WriteInformation(e, "Could not read imei serial number");
                return string.Empty;
            }
        }

        private static string ReadEnoSoftwareVersion(ProductInfo productInfo)
        {
            try
            {
                // Reads the version entry selected by IVersion_Fota.
                return productInfo.ReadVersion2(EnumInfoVersion2.IVersion_Fota);
            }
            catch (COMException e)
            {
                Tracer<ReportDataProvider>.WriteInformation(e, "Could not read eno software version");
                return string.Empty;
            }
        }

        private static string ReadBasicProductCode(ProductInfo productInfo)
        {
            try
            {
                // Reads the production entry selected by IProduction_Eac.
                return productInfo.ReadProductionInfo(EnumInfoProduction.IProduction_Eac);
            }
            catch (COMException e)
            {
                Tracer<ReportDataProvider>.WriteInformation(e, "Could not read basic product code");
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the certification status as a decimal string, "-2" when the configured security
        /// solution is not "SD", and "-1" when any COM call fails. The status is read only on the
        /// "SD" path.
        /// </summary>
        private static string ReadRDCertificationInfo(string productType, IProduct product)
        {
            ITaFramework4 framework = null;
            TaConfiguration configuration = null;
            TaSecurity security = null;
            SimLock simLock = null;

            try
            {
                framework = (ITaFramework4)product.TaFramework;
                configuration = framework.TaApiConfiguration;

                // Selects the SecuritySolution of the product configuration whose TypeDesignator
                // equals productType.
                string query = string.Format(CultureInfo.InvariantCulture, "/ProductApiConfiguration/ProductConfiguration[TypeDesignator = '{0}']/SecuritySolution", productType);
                string securitySolution = configuration.GetString(query);
                if (securitySolution == "SD")
                {
                    // These are acquired only on the "SD" branch; on the other paths they stay
                    // null for the finally block.
                    security = product.TaSecurity;
                    simLock = security.SimLock;

                    int certificationStatus = simLock.CheckRdCertification();

                    return certificationStatus.ToString();
                }
                else
                {
                    return "-2";
                }
            }
            catch (COMException e)
            {
                Tracer<ReportDataProvider>.WriteInformation(e, "Could not read R&D certification status");
                return "-1";
            }
            finally
            {
                ReleaseComObject(simLock);
                ReleaseComObject(security);
                ReleaseComObject(configuration);
                ReleaseComObject(framework);
            }
        }

        /// <summary>
        /// Skips null and non-COM objects, so finally blocks can pass locals that were never
        /// assigned. It calls Marshal.ReleaseComObject once per reference passed.
        /// </summary>
        private static void ReleaseComObject(object objectToRelease)
        {
            if (objectToRelease != null && Marshal.IsComObject(objectToRelease))
            {
                Marshal.ReleaseComObject(objectToRelease);
            }
        }

        /// <summary>
        /// Looks up the current Uri; a code missing from the table, such as 50, yields an empty
        /// string.
        /// </summary>
        private string GetUriDescription()
        {
            string description;

            if(!uriDescriptions.TryGetValue(Uri, out description))
            {
                return string.Empty;
            }

            return description;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this must run only once per instance, which
        /// the constructor ensures.
        /// </summary>
        private void FillUriDescriptions()
        {
            foreach (var pair in new Dictionary<int, string>
                                     {
                                     	{ 9, "Add variant packages location to product api search path fails"},
                                     	{20, "Can not set flash programmer search path"},
                                     	{29, "Failed to get firmware update interface"},
                                     	{35, "Firmware update start failed"},
                                     	{37, "Getting list of flash files fails"},
                                     	{45, "Finalizing the programming failed"},
                                     	{46, "Firmware update successful"},
                                     	{67, "Firmware update successful with Retry"},
                                     	{321, "Recovery flashing aborted by user"},
                                     	{322, "Recovery flashing failed"},
                                     })
            {
                uriDescriptions.Add(pair.Key, pair.Value);
            }
        }


        #endregion
    }
}
