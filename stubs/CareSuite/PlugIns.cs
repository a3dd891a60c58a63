// Stand-in for Care Suite's plug-in contracts: the IActivatable interface that the host calls on a plug-in,
// the plug-in attributes that it looks for, and the software update policy service that it hands in, with a
// policy that allows any data package of another version than the phone's.
using System;

namespace Nokia.CareSuite.PlugIns
{
    /// <summary>Implemented by a plug-in that Care Suite activates when it is shown and deactivates when it is left.</summary>
    public interface IActivatable
    {
        void Activate();

        void Deactivate();
    }
}

namespace Nokia.CareSuite.PlugIns.Policy
{
    /// <summary>Care Suite service that says whether a data package may be used on the connected phone.</summary>
    public interface ISoftwareUpdatePolicy
    {
        bool CanUseDataPackage(string currentSoftwareVersion, string newSoftwareVersion);
    }

    /// <summary>Allows a data package whose version is not the phone's current one.</summary>
    public sealed class SoftwareUpdatePolicy : ISoftwareUpdatePolicy
    {
        public bool CanUseDataPackage(string currentSoftwareVersion, string newSoftwareVersion)
        {
            return currentSoftwareVersion != newSoftwareVersion;
        }
    }
}

namespace Nokia.RD.PlugIn.Attributes
{
    /// <summary>Marks a class that Care Suite loads as a plug-in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PlugInAttribute : Attribute
    {
    }

    /// <summary>Names the feature that a plug-in offers, with its display name and icon resources.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FeatureAttribute : Attribute
    {
        public FeatureAttribute(string name, Type resourceType, string displayNameResource, string iconResource)
        {
        }
    }

    /// <summary>Names the product access that a plug-in's feature implementation uses.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FeatureImplementationAttribute : Attribute
    {
        public FeatureImplementationAttribute(string implementation)
        {
        }
    }
}
