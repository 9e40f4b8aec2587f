using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Oblato
{
    public static class MessageBoxUtil
    {
        /// <summary>
        /// Turns a system icon (e.g. SystemIcons.Warning) into an image source for WPF.
        /// </summary>
        public static ImageSource ToImageSource(Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
