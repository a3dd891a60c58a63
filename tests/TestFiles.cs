namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Tests
{
    using System;
    using System.IO;

    /// <summary>Writes VPL files for the tests.</summary>
    internal static class TestFiles
    {
        public static string FlashImage(string rofsIndex, string version)
        {
            return "<FlashImage><RofsIndex>" + rofsIndex + "</RofsIndex><Version>" + version + "</Version></FlashImage>";
        }

        public static string Vpl(string flashImages)
        {
            return Write("<VariantPackingList><Variant><FileList><File>" + flashImages + "</File></FileList></Variant></VariantPackingList>");
        }

        public static string Write(string content)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vpl");
            File.WriteAllText(path, content);
            return path;
        }
    }
}
