// Stand-in for Care Suite's data package download service, which fetches a data package's files before a flash.
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Nokia.CareSuite.DataPackages;

namespace Nokia.CareSuite.PlugIns.DataPackageDownload
{
    public sealed class ProgressChangedEventArgs : System.ComponentModel.ProgressChangedEventArgs
    {
        public ProgressChangedEventArgs(int progressPercentage, string progressMessage)
            : base(progressPercentage, null)
        {
            this.ProgressMessage = progressMessage;
        }

        public string ProgressMessage { get; private set; }
    }

    public sealed class DownloadVariantPackageCompletedEventArgs : AsyncCompletedEventArgs
    {
        public DownloadVariantPackageCompletedEventArgs(Exception error, bool cancelled)
            : base(error, cancelled, null)
        {
        }
    }

    /// <summary>Care Suite service that downloads data packages.</summary>
    public interface IDataPackageDownload
    {
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        event EventHandler<DownloadVariantPackageCompletedEventArgs> DownloadVariantPackageCompleted;

        void DownloadVariantPackageAsync(DataPackageInfo dataPackage, bool includeFlashFiles, bool forceDownload);

        void CancelAsync(bool continueDownload);
    }

    /// <summary>
    /// "Downloads" a data package whose files are already on this machine: on a worker thread it checks that the
    /// package's VPL file is there and reports progress in steps, raising its events on that thread.
    /// </summary>
    public sealed class DataPackageDownload : IDataPackageDownload
    {
        private volatile bool cancelled;

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<DownloadVariantPackageCompletedEventArgs> DownloadVariantPackageCompleted;

        /// <summary>Gets or sets the milliseconds that each step of a download takes.</summary>
        public int StepDelay { get; set; }

        public void DownloadVariantPackageAsync(DataPackageInfo dataPackage, bool includeFlashFiles, bool forceDownload)
        {
            this.cancelled = false;
            ThreadPool.QueueUserWorkItem(state => this.Download(dataPackage));
        }

        /// <summary>Stops the download, unless it is to go on to its end.</summary>
        public void CancelAsync(bool continueDownload)
        {
            this.cancelled |= !continueDownload;
        }

        private void Download(DataPackageInfo dataPackage)
        {
            Exception error = null;
            if (!File.Exists(dataPackage.VplPath))
            {
                error = new FileNotFoundException("The data package's VPL file is not there.", dataPackage.VplPath);
            }

            for (int percentage = 0; error == null && !this.cancelled && percentage <= 100; percentage += 10)
            {
                EventHandler<ProgressChangedEventArgs> progressHandler = this.ProgressChanged;
                if (progressHandler != null)
                {
                    progressHandler(this, new ProgressChangedEventArgs(percentage, "Downloading " + Path.GetFileName(dataPackage.VplPath)));
                }

                Thread.Sleep(this.StepDelay);
            }

            EventHandler<DownloadVariantPackageCompletedEventArgs> completedHandler = this.DownloadVariantPackageCompleted;
            if (completedHandler != null)
            {
                completedHandler(this, new DownloadVariantPackageCompletedEventArgs(error, error == null && this.cancelled));
            }
        }
    }
}
