namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.MultiRofs
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.Properties;
    using Nokia.ProductApi.ProductInformation;
    using Nokia.ProductApi.Product;
    using System.Xml;

    #endregion

    #region MultiRofsComparer

    /// <summary>
    /// This class is used to compare the rofs versions with what is in the
    /// product with what is in the vpl.
    /// </summary>
    internal sealed class MultiRofsComparer : IMultiRofsComparer
    {
        #region Fields
        
        /// <summary>
        /// Holds the object that helps with out of softwareUpdate.dll API functions.
        /// </summary>
        private readonly ISystemHelper systemHelper;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiRofsComparer"/> class.
        /// </summary>
        public MultiRofsComparer()
            : this(new SystemHelper())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiRofsComparer"/> class. This constructor is
        /// used by unit tests.
        /// </summary>
        /// <param name="systemHelper">The object that helps with out of softwareUpdate.dll 
        /// API functions. This param is only used by unit tests for dependency injection.</param>
        internal MultiRofsComparer(ISystemHelper systemHelper)
        {
            this.systemHelper = systemHelper;
        }

        #endregion

        #region Public Methods (from IMultiRofsComparer)
        /// <summary>
        /// Compares the rofs versions from the product with what is in the vpl. The final
        /// flash will not be flashed if the online and flashable rofs amount is different than the
        /// versions in the vpl.
        /// </summary>
        /// <param name="rofsFromProduct">These are the rofs versions from the currently connected 
        /// product.</param>
        /// <param name="rofsFromVpl">These rofs versions should be from the vpl.</param>
        /// <returns>True if the dictionaries hold the same amount of rofs versions, false otherwise.</returns>
        public bool CanSoftwareUpdate(IDictionary<int, string> rofsFromProduct,
            IDictionary<int, string> rofsFromVpl)
        {
            // Only the counts are compared. Keys and version strings are never matched, so two
            // dictionaries with different rofs indices but the same count still return true, and
            // two empty ones do too.
            return rofsFromProduct.Count == rofsFromVpl.Count;
        }
        
        /// <summary>
        /// A method used to get the rofs versions for an vpl. The method returns a dictionary
        /// with key being a rofs index id and with value containing the version. Not all products
        /// have rofs versions in vpl. For example the vpl for the Rm-2008 does not contain rofs versions.
        /// In this case this function throws an exception containing an appropriate user friendly
        /// error message. The key is a rofs index.
        /// </summary>
        /// <param name="vplPath">A full path of the vpl to read rofs versions from.</param>
        /// <returns>This method returns a dictionary with key being a rofs index id and with 
        /// value containing the version.</returns>
        public IDictionary<int, string> ReadRofsVersionsFromVpl(string vplPath)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, loading the vpl resolves no external DTDs or entities.
            xmlDocument.XmlResolver = null;

            try
            {
                // Any failure to open or parse the vpl is logged and turned into
                // InvalidOperationException, which the model treats as blocking the update.
                xmlDocument.Load(this.systemHelper.GetFileStream(vplPath));
            }
            catch (Exception exception)
            {
                Tracer<MultiRofsComparer>.WriteError(exception);
                throw new InvalidOperationException(Resources.MultiRofsComparerVplLoadException);
            }

            /*
            Example:
   <VariantPackingList>
        <Variant>
            <VariantName>RM-788#006.001</VariantName>
            <FileList>
                <File>
                    <FlashImage>
                        <RofsIndex>22</RofsIndex>
                        <Version>711.10.74</Version>
                    </FlashImage>
                </File>
            </FileList>
        </Variant>
    </VariantPackingList>
            */

            XmlNodeList nodes = xmlDocument.SelectNodes("/VariantPackingList/Variant/FileList/File/FlashImage");

            // A vpl without FlashImage elements holds no rofs data. This is reported as not
            // supported rather than as an invalid file, so callers can treat it as single rofs
            // mode.
            if (nodes.Count == 0)
            {
                throw new MultiRofsNotSupportedException();
            }

            IDictionary<int, string> ret = new Dictionary<int, string>();
            
            foreach ( XmlNode node in nodes )
            {
                // Each FlashImage must carry both RofsIndex and Version, or the whole vpl is
                // rejected.
                int rofsIndex = 0;
                string version = string.Empty;
                bool isRofsValid = false;
                bool isRofsVersionValid = false;

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == "RofsIndex")
                    {
                        try
                        {
                            // A non-numeric index such as "2a" is rejected as an invalid vpl. If
                            // RofsIndex appears twice in one FlashImage, the last one wins.
                            rofsIndex = Convert.ToInt32(childNode.InnerText);
                            isRofsValid = true;
                        }
                        catch (FormatException exception)
                        {
                            Tracer<MultiRofsComparer>.WriteError(exception);
                            throw new InvalidOperationException(Resources.MultiRofsComparerInvalidVplFile);
                        }
                    }

                    if (childNode.Name == "Version")
                    {
                        version = childNode.InnerText;
                        isRofsVersionValid = true;
                    }
                }
                
                if (isRofsValid && isRofsVersionValid)
                {
                    // An index must be unique across the vpl. A repeat makes Add throw
                    // ArgumentException.
                    ret.Add(rofsIndex, version);
                }
                else
                {
                    // For example, a FlashImage with a Version but no RofsIndex ends up here.
                    throw new InvalidOperationException(Resources.MultiRofsComparerInvalidVplFile);
                }
            }

            return ret;
        }

        /// <summary>
        /// Return the rofs versions from the product. The method uses ProductInfo8.ReadRofsVersions
        /// PAPI API.
        /// </summary>
        /// <param name="product">The currently connected product.</param>
        /// <returns>This method returns a dictionary with key being a rofs index id and with 
        /// value containing the version. The version is read via product info 8.
        /// </returns>
        public IDictionary<int, string> ReadRofsVersionsFromProduct(IProduct product)
        {
            try
            {
                // Every failure in this block, whether a null product, a product info without
                // IProductInfo8, a read error or a repeated Id, becomes
                // MultiRofsNotSupportedException. Callers treat that as single rofs mode, not as
                // an error.
                IProductInfo8 productInfo = (IProductInfo8)product.ProductInformation.ProductInfo;

                RofsVersions rofsVersions = productInfo.ReadRofsVersions();

                IDictionary<int, string> versions = new Dictionary<int, string>();

                foreach (RofsVersion rofsVersion in rofsVersions)
                {
                    versions.Add(rofsVersion.Id, rofsVersion.Version);
                }

                return versions;
            }
            catch (Exception exception)
            {
                Tracer<MultiRofsComparer>.WriteError(exception);
                throw new MultiRofsNotSupportedException();
            }
        }

        #endregion
    }

    #endregion

    #region MultiRofsNotSupportedException

    /// <summary>
    /// A helper exception thrown when trying to use multi rofs feature 
    /// while product or vpl is in single rofs mode.
    /// </summary>
    internal sealed class MultiRofsNotSupportedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiRofsNotSupportedException"/> class.
        /// </summary>
        public MultiRofsNotSupportedException()
        {
        }
    }

    #endregion
}
