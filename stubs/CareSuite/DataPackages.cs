// Stand-in for Care Suite's data package service: the data package (software version and VPL file) that the
// user has selected for the connected phone; DataPackage holds it.
using System;

namespace Nokia.CareSuite.DataPackages
{
    /// <summary>A data package: the software version that it holds and the path of its VPL file.</summary>
    public sealed class DataPackageInfo
    {
        public DataPackageInfo(string softwareVersion, string vplPath)
        {
            this.SoftwareVersion = softwareVersion;
            this.VplPath = vplPath;
        }

        public string SoftwareVersion { get; private set; }

        public string VplPath { get; private set; }
    }

    public sealed class DataPackageEventArgs : EventArgs
    {
        public DataPackageEventArgs(DataPackageInfo dataPackageInfo)
        {
            this.DataPackageInfo = dataPackageInfo;
        }

        public DataPackageInfo DataPackageInfo { get; private set; }
    }

    /// <summary>Care Suite service that holds the current data package.</summary>
    public interface IDataPackage
    {
        event EventHandler<DataPackageEventArgs> CurrentDataPackageChanged;

        DataPackageInfo CurrentDataPackage { get; }
    }

    /// <summary>Holds the current data package and raises CurrentDataPackageChanged when it is set.</summary>
    public sealed class DataPackage : IDataPackage
    {
        private DataPackageInfo currentDataPackage;

        public event EventHandler<DataPackageEventArgs> CurrentDataPackageChanged;

        public DataPackageInfo CurrentDataPackage
        {
            get
            {
                return this.currentDataPackage;
            }

            set
            {
                this.currentDataPackage = value;
                EventHandler<DataPackageEventArgs> handler = this.CurrentDataPackageChanged;
                if (handler != null)
                {
                    handler(this, new DataPackageEventArgs(value));
                }
            }
        }
    }
}
