/*
 * Creates the real WinForms PapiSoftwareUpdateView with test Papi, DataPackage, reports, policy
 * and download objects. Tests activate it through IActivatable and then read the version labels
 * and the Start button by control name. Each assertion follows right after a property is set on
 * Papi or DataPackage, with no other call in between. This shows that the view follows phone and
 * data package changes on its own.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Tests
{
    using Nokia.CareSuite.DataPackages;
    using Nokia.CareSuite.PlugIns.DataPackageDownload;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;
    using Nokia.CareSuite.PlugIns.Policy;
    using Nokia.CareSuite.ProductAdaptation;
    using Xunit;

    /// <summary>The view as Care Suite creates and activates it, with the stand-ins of its services.</summary>
    public class PapiSoftwareUpdateViewTests
    {
        private readonly Papi papi = new Papi();
        private readonly DataPackage dataPackage = new DataPackage();
        private readonly PapiSoftwareUpdateView view;

        public PapiSoftwareUpdateViewTests()
        {
            TestReports reports = new TestReports();
            // The same TestReports object fills both reporting parameters.
            this.view = new PapiSoftwareUpdateView(this.papi, this.dataPackage, reports, new SoftwareUpdatePolicy(), reports, new DataPackageDownload());
        }

        private string CurrentVersion
        {
            // Find with true also searches nested controls. Indexing [0] throws if no control has
            // this name, so the names must match the view's controls exactly.
            get { return this.view.Controls.Find("currentSoftwareVesionValue", true)[0].Text; }
        }

        private string NewVersion
        {
            get { return this.view.Controls.Find("newSoftwareVersionValue", true)[0].Text; }
        }

        private bool StartEnabled
        {
            get { return this.view.Controls.Find("startButton", true)[0].Enabled; }
        }

        [Fact]
        public void ShowsBothVersionsAndFollowsTheDataPackage()
        {
            // Only the first line of this multi-line version is shown, without its "V " prefix, as
            // the assertion for "1.0.0" below expects.
            this.papi.Product = TestFiles.Phone("V 1.0.0\n01-12-26\nRM-788", 0);
            this.dataPackage.CurrentDataPackage = new DataPackageInfo("2.0.0", TestFiles.Vpl(string.Empty));

            ((IActivatable)this.view).Activate();
            Assert.Equal("1.0.0", this.CurrentVersion);
            Assert.Equal("2.0.0", this.NewVersion);
            Assert.True(this.StartEnabled);

            // Clearing the package replaces the new version with the not-available text and
            // disables Start at once.
            this.dataPackage.CurrentDataPackage = null;
            Assert.Equal(Resources.PapiSoftwareUpdate_SoftwareNotAvailable, this.NewVersion);
            Assert.False(this.StartEnabled);

            this.dataPackage.CurrentDataPackage = new DataPackageInfo("3.0.0", TestFiles.Vpl(string.Empty));
            Assert.Equal("3.0.0", this.NewVersion);
            Assert.True(this.StartEnabled);
        }

        /// <summary>
        /// Start is enabled only in the first row: the package is newer than the phone's 1.0.0 and
        /// there are 2 ROFS on both sides. The other rows differ from it in one way each: the ROFS
        /// counts differ (1 on the phone against 2 in the VPL), the VPL is unreadable, or the
        /// package is not newer than 1.0.0.
        /// </summary>
        [Theory]
        [InlineData("2.0.0", 2, 2, true)]
        [InlineData("2.0.0", 1, 2, false)]
        [InlineData("2.0.0", 2, -1, false)]
        [InlineData("1.0.0", 2, 2, false)]
        public void StartIsEnabledOnlyWhenPolicyAndRofsCountsAllow(string packageVersion, int phoneRofs, int vplRofs, bool enabled)
        {
            // vplRofs picks the flash images. A negative value gives an image without Version,
            // which the comparer rejects. 1 gives index 2 only, and 2 adds index 3.
            string flashImages = vplRofs < 0 ? "<FlashImage><RofsIndex>2</RofsIndex></FlashImage>"
                : TestFiles.FlashImage("2", "2.0.0") + (vplRofs > 1 ? TestFiles.FlashImage("3", "2.0.1") : string.Empty);
            this.papi.Product = TestFiles.Phone("V 1.0.0", phoneRofs);
            this.dataPackage.CurrentDataPackage = new DataPackageInfo(packageVersion, TestFiles.Vpl(flashImages));

            ((IActivatable)this.view).Activate();

            Assert.Equal(enabled, this.StartEnabled);
        }

        [Fact]
        public void UnparsableVersionIsShownRawAndPhoneThatGoesAwayShowsTheReadError()
        {
            this.papi.Product = TestFiles.Phone("unknown format", 0);
            this.dataPackage.CurrentDataPackage = new DataPackageInfo("2.0.0", TestFiles.Vpl(string.Empty));
            ((IActivatable)this.view).Activate();
            // A version that does not parse is shown exactly as the phone reported it.
            Assert.Equal("unknown format", this.CurrentVersion);

            this.papi.Product = null;

            Assert.Equal(Resources.ErrorReadingProductSoftwareVersion, this.CurrentVersion);
            Assert.False(this.StartEnabled);
        }
    }
}
