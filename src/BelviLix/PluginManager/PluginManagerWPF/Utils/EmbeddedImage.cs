using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
    public static class EmbeddedImage
    {
        /// <summary>The image embedded in this assembly under a name ending with fileName; null when there is none.</summary>
        public static ImageSource GetImageFromResource(string fileName)
        {
            var assembly = typeof(EmbeddedImage).Assembly;
            var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(fileName));
            if (name == null)
                return null;

            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = assembly.GetManifestResourceStream(name);
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            return image;
        }
    }
}
