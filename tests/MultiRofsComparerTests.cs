/*
 * Checks that MultiRofsComparer.ReadRofsVersionsFromVpl maps each FlashImage's RofsIndex to its
 * Version, and which exception it throws for each kind of bad VPL. The VPL files are written by
 * TestFiles, which wraps the given FlashImage elements in a package list. A VPL with no FlashImage
 * gives MultiRofsNotSupportedException. A missing Version, a non-numeric index, an absent file or
 * malformed XML all give InvalidOperationException.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.MultiRofs;
    using Xunit;

    public class MultiRofsComparerTests
    {
        [Fact]
        public void ReadsIndexAndVersionOfEachFlashImage()
        {
            string vpl = TestFiles.Vpl(TestFiles.FlashImage("2", "111.040.1511") + TestFiles.FlashImage("3", "111.040.1511.006"));

            IDictionary<int, string> versions = new MultiRofsComparer().ReadRofsVersionsFromVpl(vpl);

            // Both the index and the version are kept as written, so "111.040.1511.006" under
            // index 3 is not shortened to the version of index 2.
            Assert.Equal(new Dictionary<int, string> { { 2, "111.040.1511" }, { 3, "111.040.1511.006" } }, versions);
        }

        [Fact]
        public void VplWithoutFlashImageIsSingleRofs()
        {
            string vpl = TestFiles.Vpl(string.Empty);

            // Assert.Throws demands the exact type, so this row and the theory below also prove
            // that the single-ROFS case and the unreadable cases stay distinguishable.
            Assert.Throws<MultiRofsNotSupportedException>(() => new MultiRofsComparer().ReadRofsVersionsFromVpl(vpl));
        }

        [Theory]
        [InlineData("<FlashImage><RofsIndex>2</RofsIndex></FlashImage>")]
        [InlineData("<FlashImage><RofsIndex>two</RofsIndex><Version>1.0</Version></FlashImage>")]
        [InlineData("not there")]
        [InlineData("not XML")]
        public void InvalidOrUnreadableVplThrowsInvalidOperationException(string content)
        {
            // Two of the rows are markers rather than content. "not there" becomes a fresh
            // GUID-named path under the temp folder that is never written. "not XML" writes an
            // unclosed root element. Any other row is wrapped as the body of a well-formed VPL.
            string vpl = content == "not there" ? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vpl")
                : content == "not XML" ? TestFiles.Write("<VariantPackingList>") : TestFiles.Vpl(content);

            Assert.Throws<InvalidOperationException>(() => new MultiRofsComparer().ReadRofsVersionsFromVpl(vpl));
        }
    }
}
