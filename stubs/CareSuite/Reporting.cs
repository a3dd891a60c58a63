// Stand-in for Care Suite's reporting services: action reports (IActionReporting) and FiRe (field reporting)
// reports of each flash (IFiReReporting); the Console* classes write each report to standard output.
using System;
using System.Linq;

namespace Nokia.CareSuite.Reporting.ActionReporting
{
    public enum ActionStatus
    {
        Success,

        Progress
    }

    /// <summary>A report of one action that a plug-in took.</summary>
    public sealed class ActionReport
    {
        public ActionReport(string source, string action, ActionStatus status, string message)
            : this(source, action, status, null, message)
        {
        }

        public ActionReport(string source, string action, ActionStatus status, Exception exception, string message)
        {
            this.Source = source;
            this.Action = action;
            this.Status = status;
            this.Exception = exception;
            this.Message = message;
        }

        public string Source { get; private set; }

        public string Action { get; private set; }

        public ActionStatus Status { get; private set; }

        public Exception Exception { get; private set; }

        public string Message { get; private set; }
    }

    /// <summary>Care Suite service that sends action reports.</summary>
    public interface IActionReporting
    {
        void Send(ActionReport report);
    }

    /// <summary>Writes each action report's fields to standard output.</summary>
    public sealed class ConsoleActionReporting : IActionReporting
    {
        public void Send(ActionReport report)
        {
            Console.WriteLine("Action report: " + ConsoleReport.Format(report));
        }
    }
}

namespace Nokia.CareSuite.Reporting.FiReReporting
{
    /// <summary>How the new firmware version grades against the old one.</summary>
    public enum FirmwareGrading
    {
        Unknown,

        New,

        Old,

        Same
    }

    /// <summary>A FiRe report of one firmware update.</summary>
    public sealed class FiReReport
    {
        public FiReReport(
            string productType, string productCode, string basicProductCode, string hardwareId, string imei, string imsi,
            string operation, string flashDevice, string flashDeviceInfo,
            long operationDuration, long downloadDuration, long updateDuration,
            string oldFirmwareVersion, string newFirmwareVersion, FirmwareGrading firmwareGrading, string rdCertificationInfo,
            string oldProductMode, string newProductMode, string oldLanguagePackage, string newLanguagePackage,
            int uri, string uriDescription, int apiError, string apiErrorMessage, string debugInformation,
            string multiRofsVersions, string selftestResults, string enoSoftwareVersion)
        {
            this.ProductType = productType;
            this.ProductCode = productCode;
            this.BasicProductCode = basicProductCode;
            this.HardwareId = hardwareId;
            this.Imei = imei;
            this.Imsi = imsi;
            this.Operation = operation;
            this.FlashDevice = flashDevice;
            this.FlashDeviceInfo = flashDeviceInfo;
            this.OperationDuration = operationDuration;
            this.DownloadDuration = downloadDuration;
            this.UpdateDuration = updateDuration;
            this.OldFirmwareVersion = oldFirmwareVersion;
            this.NewFirmwareVersion = newFirmwareVersion;
            this.FirmwareGrading = firmwareGrading;
            this.RDCertificationInfo = rdCertificationInfo;
            this.OldProductMode = oldProductMode;
            this.NewProductMode = newProductMode;
            this.OldLanguagePackage = oldLanguagePackage;
            this.NewLanguagePackage = newLanguagePackage;
            this.Uri = uri;
            this.UriDescription = uriDescription;
            this.ApiError = apiError;
            this.ApiErrorMessage = apiErrorMessage;
            this.DebugInformation = debugInformation;
            this.MultiRofsVersions = multiRofsVersions;
            this.SelftestResults = selftestResults;
            this.EnoSoftwareVersion = enoSoftwareVersion;
        }

        public string ProductType { get; private set; }

        public string ProductCode { get; private set; }

        public string BasicProductCode { get; private set; }

        public string HardwareId { get; private set; }

        public string Imei { get; private set; }

        public string Imsi { get; private set; }

        public string Operation { get; private set; }

        public string FlashDevice { get; private set; }

        public string FlashDeviceInfo { get; private set; }

        public long OperationDuration { get; private set; }

        public long DownloadDuration { get; private set; }

        public long UpdateDuration { get; private set; }

        public string OldFirmwareVersion { get; private set; }

        public string NewFirmwareVersion { get; private set; }

        public FirmwareGrading FirmwareGrading { get; private set; }

        public string RDCertificationInfo { get; private set; }

        public string OldProductMode { get; private set; }

        public string NewProductMode { get; private set; }

        public string OldLanguagePackage { get; private set; }

        public string NewLanguagePackage { get; private set; }

        public int Uri { get; private set; }

        public string UriDescription { get; private set; }

        public int ApiError { get; private set; }

        public string ApiErrorMessage { get; private set; }

        public string DebugInformation { get; private set; }

        public string MultiRofsVersions { get; private set; }

        public string SelftestResults { get; private set; }

        public string EnoSoftwareVersion { get; private set; }
    }

    /// <summary>Care Suite service that sends FiRe reports.</summary>
    public interface IFiReReporting
    {
        void SendAsync(FiReReport report);
    }

    /// <summary>Writes each FiRe report's fields to standard output.</summary>
    public sealed class ConsoleFiReReporting : IFiReReporting
    {
        public void SendAsync(FiReReport report)
        {
            Console.WriteLine("FiRe report: " + ConsoleReport.Format(report));
        }
    }
}

namespace Nokia.CareSuite.Reporting
{
    internal static class ConsoleReport
    {
        /// <summary>Gives each public property of a report as Name=value.</summary>
        public static string Format(object report)
        {
            return string.Join("; ", report.GetType().GetProperties().Select(property => property.Name + "=" + property.GetValue(report, null)));
        }
    }
}
