/*
 * Supplies the fields of a FiRe report about one update run: product identity and codes, old and
 * new firmware and language packages, subscriber and hardware identifiers, flash device, self-test
 * results, durations and error details. The values are read-only properties. Three setters fill
 * them: one from a product and data package, one from the download and update durations, and one
 * from an exception with a numeric code.
 */
using Nokia.CareSuite.DataPackages;
using Nokia.CareSuite.Reporting.FiReReporting;
using Nokia.ProductApi.Product;

namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog
{
    internal interface IReportDataProvider
    {
        int ApiError { get; }

        string ApiErrorMessage { get; }

        string ProductType { get; }

        string ProductCode { get; }

        string BasicProductCode { get; }

        string EnoSoftwareVersion { get; }

        FirmwareGrading FirmwareGrading { get; }

        string FlashDevice { get; }

        string FlashDeviceInfo { get; }

        string HardwareId { get; }

        string Imei { get; }

        string Imsi { get; }

        string MultiRofsVersions { get; }

        string NewFirmwareVersion { get; }

        string NewLanguagePackage { get; }

        string OldFirmwareVersion { get; }

        string OldLanguagePackage { get; }

        string OldProductMode { get; }

        string RDCertificationInfo { get; }

        string SelftestResults { get; }

        long UpdateDuration { get; }

        long DownloadDuration { get; }

        long OperationDuration { get; }

        string DebugInformation { get; }

        int Uri { get; }

        string UriDescription { get; }

        void SetProductData(IProduct product, DataPackageInfo dataPackage);

        void SetDurations(long downloadDuration, long updateDuration);

        void SetErrorData(System.Exception error, int uri);
    }
}
