// Stand-in for the Windows API Code Pack shell members that the main program's views call (not
// served on a package registry): ShellFile.FromFilePath(path).Thumbnail.LargeBitmapSource, which
// here loads the file's own image.
using System;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile
    {
        private readonly string path;

        private ShellFile(string path)
        {
            this.path = path;
        }

        public static ShellFile FromFilePath(string path)
        {
            return new ShellFile(path);
        }

        public ShellThumbnail Thumbnail
        {
            get { return new ShellThumbnail(path); }
        }
    }

    public class ShellThumbnail
    {
        private readonly string path;

        internal ShellThumbnail(string path)
        {
            this.path = path;
        }

        public BitmapSource LargeBitmapSource
        {
            get
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(path, UriKind.Absolute);
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
