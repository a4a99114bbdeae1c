namespace AlwaysOnlineUpdate.Models
{
    /// <summary>
    /// The update package: where it is, how to check and install it, and its download progress.
    /// </summary>
    public class Download
    {
        public string FileName { get; set; }
        public string DownLoadUrl { get; set; }
        /// <summary>
        /// SHA-256 of the package, lowercase hex.
        /// </summary>
        public string SHA256 { get; set; }
        /// <summary>
        /// Arguments for Setup.exe.
        /// </summary>
        public string InstallCMD { get; set; }
        public bool IsDownloading { get; set; }
        public bool IsCompleted { get; set; }
        public string strTotalBytes { get; set; }
        public string Speed { get; set; }
        public double DownloadPercentage { get; set; }
        /// <summary>
        /// A double, so the percentage is not integer division.
        /// </summary>
        public double TotalBytes { get; set; }
    }
}
