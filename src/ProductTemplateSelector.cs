/*
 * Maps each row's ListItemType to one of five templates, which whoever creates the selector must
 * assign.
 */
using Xamarin.Forms;

namespace SollaRel
{
	/// <summary>
	/// Gives each row of MyListView the template of its kind.
	/// </summary>
	public class ProductTemplateSelector : DataTemplateSelector
	{
		public DataTemplate HeaderWithImageItemTemplate { get; set; }
		public DataTemplate HeaderItemTemplate { get; set; }
		public DataTemplate SpaceItemTemplate { get; set; }
		public DataTemplate SingleItemTemplate { get; set; }
		public DataTemplate DoubleItemTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate (object item, BindableObject container)
		{
			// The cast throws InvalidCastException for any item that is not a ListItem, and a
			// template left unset makes this return null.
			switch (((ListItem)item).Type) {
			case ListItemType.HeaderWithImage:
				return HeaderWithImageItemTemplate;
			case ListItemType.Header:
				return HeaderItemTemplate;
			case ListItemType.Space:
				return SpaceItemTemplate;
			case ListItemType.Single:
				return SingleItemTemplate;
			// Double rows, and any value outside the four named cases, get DoubleItemTemplate.
			default:
				return DoubleItemTemplate;
			}
		}
	}
}
