/*
 * Puts four named colours into the application's resources, then sets as the main page a
 * ContentPage holding a MyListView with twelve rows. The rows are an image header and then three
 * levels. Each level has a header, a one-tile row and a two-tile row, and spacers separate the
 * levels.
 */
using Xamarin.Forms;

namespace SollaRel
{
	/// <summary>
	/// The app, as a phone's platform loads it: its colours, and the lesson list as its main page.
	/// </summary>
	public class App : Application
	{
		public App ()
		{
			// Resources.Add throws on a key that is already present, so each colour name can be
			// added only once.
			Resources.Add ("BackgroundBlueColor", Color.FromHex ("#1565C0"));
			Resources.Add ("ButtonBlueTextColor", Color.FromHex ("#0D47A1"));
			Resources.Add ("YellowColor", Color.FromHex ("#FFD54F"));
			Resources.Add ("BlueTextLoginColor", Color.FromHex ("#1E88E5"));

			// The image header's source is resolved at once through ProvideValue with a null
			// provider, which the extension ignores. Headers set CellHeight to 40 and spacers to
			// 20, overriding ListItem's default of 120.
			MainPage = new ContentPage {
				Content = new MyListView {
					ListItems = new[] {
						new ListItem { Type = ListItemType.HeaderWithImage, Name = "Numbers", Imagesource = (ImageSource)new ImageMultiResourceExtension { Source = "SollaRel.Resources.UI.btn_books_lv_1.png" }.ProvideValue (null) },
						new ListItem { Type = ListItemType.Header, Name = "Level 1", CellHeight = 40 },
						new ListItem { Type = ListItemType.Single, Name = "Find the pair" },
						new ListItem { Type = ListItemType.Double, Name = "Pairs to 4", Name2 = "Pairs to 8" },
						new ListItem { Type = ListItemType.Space, CellHeight = 20 },
						new ListItem { Type = ListItemType.Header, Name = "Level 2", CellHeight = 40 },
						new ListItem { Type = ListItemType.Single, Name = "Twin numbers" },
						new ListItem { Type = ListItemType.Double, Name = "Match 1", Name2 = "Match 2" },
						new ListItem { Type = ListItemType.Space, CellHeight = 20 },
						new ListItem { Type = ListItemType.Header, Name = "Level 3", CellHeight = 40 },
						new ListItem { Type = ListItemType.Single, Name = "Memory" },
						new ListItem { Type = ListItemType.Double, Name = "Quick pairs", Name2 = "Last pairs" }
					}
				}
			};
		}
	}
}
