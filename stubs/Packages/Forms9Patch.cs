// Stand-in for Forms9Patch (not served here): the members that SollaRel calls. Its Image shows its
// Source as a plain Xamarin.Forms Image does, and keeps the Fill that a platform renderer would draw.
namespace Forms9Patch
{
	public enum Fill
	{
		AspectFit
	}

	public class Image : Xamarin.Forms.Image
	{
		public Fill Fill { get; set; }
	}
}
