// Stand-in for the Forms9Patch package (not served here): an image whose source is the embedded
// PNG resource of the calling assembly.
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Forms9Patch
{
    public class Image : Xamarin.Forms.Image
    {
    }

    public static class ImageSource
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Xamarin.Forms.ImageSource FromMultiResource(string resourceId) =>
            Xamarin.Forms.ImageSource.FromResource(resourceId + ".png", Assembly.GetCallingAssembly());
    }
}
