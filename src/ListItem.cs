using System.ComponentModel;
using Xamarin.Forms;

namespace SollaRel
{
	/// <summary>
	/// The kind of a row of MyListView, which ProductTemplateSelector turns into its template.
	/// </summary>
	public enum ListItemType
	{
		HeaderWithImage,
		Header,
		Space,
		Single,
		Double
	}

	/// <summary>
	/// A row of MyListView: a header, a spacer, or one or two lesson tiles. Properties ending in
	/// "2" feed the right tile of a two-tile row.
	/// </summary>
	public class ListItem : INotifyPropertyChanged
	{
		public const string FavoriteImage = "favorites_on.png";
		public const string NotFavoriteImage = "favorites_off.png";

		string favoritesImagesource = NotFavoriteImage;
		string favoritesImagesource2 = NotFavoriteImage;

		public event PropertyChangedEventHandler PropertyChanged;

		public ListItemType Type { get; set; }
		public string Name { get; set; }
		public string Name2 { get; set; }
		public ImageSource Imagesource { get; set; }
		public ImageSource Imagesource2 { get; set; }
		public ImageSource StarsImagesource { get; set; }
		public ImageSource StarsImagesource2 { get; set; }
		public ImageSource BackgroundImageSource { get; set; }
		public double CellHeight { get; set; } = 120;
		public double CellWidth { get; set; } = 180;
		public GridLength FistRowHeight { get; set; } = 20;
		public GridLength LastRowHeight { get; set; } = 24;
		public Thickness MainImagePadding { get; set; } = 8;
		public double FavoritesSize { get; set; } = 30;
		public bool IsFavoritesVisible { get; set; } = true;
		public bool IsFavoritesVisible2 { get; set; } = true;
		public double FontSize { get; set; } = 16;
		public string MyFont { get; set; }
		public FontAttributes FontAttributes_ { get; set; } = FontAttributes.Bold;

		public string FavoritesImagesource {
			get { return favoritesImagesource; }
			set { favoritesImagesource = value; PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (nameof (FavoritesImagesource))); }
		}

		public string FavoritesImagesource2 {
			get { return favoritesImagesource2; }
			set { favoritesImagesource2 = value; PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (nameof (FavoritesImagesource2))); }
		}
	}
}
