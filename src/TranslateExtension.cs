using System;
using System.Reflection;
using System.Resources;
using Xamarin.Forms.Xaml;

namespace SollaRel
{
	/// <summary>
	/// Gives the text of the key in Text from the app's Resources/AppResources.resx.
	/// </summary>
	public class TranslateExtension : IMarkupExtension
	{
		static readonly ResourceManager resources = new ResourceManager ("SollaRel.Resources.AppResources", typeof (TranslateExtension).GetTypeInfo ().Assembly);

		public string Text { get; set; }

		public object ProvideValue (IServiceProvider serviceProvider)
		{
			return resources.GetString (Text);
		}
	}
}
