/*
 * Reads integer-keyed ROFS version maps from a VPL file path and from a product, and decides from
 * both maps whether an update is possible.
 */
using System.Collections.Generic;
using Nokia.ProductApi.Product;

namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.MultiRofs
{
    internal interface IMultiRofsComparer
    {
        bool CanSoftwareUpdate(IDictionary<int, string> rofsFromProduct, IDictionary<int, string> rofsFromVpl);

        IDictionary<int, string> ReadRofsVersionsFromVpl(string vplPath);

        IDictionary<int, string> ReadRofsVersionsFromProduct(IProduct product);
    }
}
