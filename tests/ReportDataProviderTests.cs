/*
 * Checks how ReportDataProvider.SetErrorData fills the report fields from an exception and a URI.
 * A null exception with URI 46 gives the success description, no API error and empty texts. With
 * URI 0, a COMException keeps its HResult and a message cut to 400 characters. Any other exception
 * with URI 0 leaves ApiError at 0 and puts its message, cut to 2000 characters, into
 * DebugInformation.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Tests
{
    using System;
    using System.Runtime.InteropServices;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog;
    using Xunit;

    public class ReportDataProviderTests
    {
        [Fact]
        public void SuccessHasTheUriDescriptionAndNoErrorData()
        {
            ReportDataProvider provider = new ReportDataProvider();

            provider.SetErrorData(null, 46);

            Assert.Equal("Firmware update successful", provider.UriDescription);
            Assert.Equal(0, provider.ApiError);
            Assert.Equal(string.Empty, provider.ApiErrorMessage);
            Assert.Equal(string.Empty, provider.DebugInformation);
        }

        [Fact]
        public void PapiErrorWithoutUriKeepsCodeAndMessageCutTo400()
        {
            ReportDataProvider provider = new ReportDataProvider();

            // This COMException constructor takes the error code as its HResult, and that is the
            // value ApiError reports.
            provider.SetErrorData(new COMException(new string('m', 500), -2080247496), 0);

            Assert.Equal(-2080247496, provider.ApiError);
            Assert.Equal(new string('m', 400), provider.ApiErrorMessage);
            Assert.Equal("Failed because of unhandled PAPI exception", provider.UriDescription);
        }

        [Fact]
        public void OtherErrorWithoutUriHasNoApiErrorAndDebugInformationCutTo2000()
        {
            ReportDataProvider provider = new ReportDataProvider();

            provider.SetErrorData(new InvalidOperationException(new string('d', 3000)), 0);

            Assert.Equal(0, provider.ApiError);
            // The expected text is exactly 2000 'd' characters, so DebugInformation holds only the
            // truncated message, with nothing added before it.
            Assert.Equal(new string('d', 2000), provider.DebugInformation);
            Assert.Equal("Failed because of unhandled unknown exception", provider.UriDescription);
        }
    }
}
