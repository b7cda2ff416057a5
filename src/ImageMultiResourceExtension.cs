using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SollaRel
{
	/// <summary>
	/// Gives the image embedded in the app's assembly under the resource id in Source.
	/// </summary>
	public class ImageMultiResourceExtension : IMarkupExtension
	{
		public string Source { get; set; }

		public object ProvideValue (IServiceProvider serviceProvider)
		{
			return ImageSource.FromResource (Source, typeof (ImageMultiResourceExtension).GetTypeInfo ().Assembly);
		}
	}
}
