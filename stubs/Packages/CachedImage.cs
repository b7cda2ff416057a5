// Stand-in for FFImageLoading.Forms (Xamarin.FFImageLoading.Forms is not served here): the members
// that SollaRel calls. It shows its Source as a plain Xamarin.Forms Image does; the placeholders
// are the names that a platform renderer would show while loading and on failure.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
	public class CachedImage : Image
	{
		public ImageSource LoadingPlaceholder { get; set; }

		public ImageSource ErrorPlaceholder { get; set; }
	}
}
