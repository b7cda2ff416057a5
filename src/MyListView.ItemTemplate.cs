/*
 * Builds the row template for MyListView. Each cell is a sized AbsoluteLayout holding a three-row
 * Grid: a stars image on top, then a background image overlaid by a cached item image and a
 * favorites icon, and the item name drawn twice to give a shadow effect. Every visual property is
 * bound by name to the row's binding context, so the item objects must expose those property
 * names. Taps on the grid go to Name_OnTapped and taps on the favorites icon go to
 * Favorites_OnTapped, and both pass the item as the command parameter.
 */
using System.Linq;
using FFImageLoading.Forms;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace SollaRel
{
	public partial class MyListView : ContentView
	{
		/// <summary>
		/// The template's factory runs for each cell the list creates, so every cell gets its own
		/// views and gesture recognizers.
		/// </summary>
		private DataTemplate CreateItemTemplate ()
		{
			return new DataTemplate (() => {
				var cellLayout = new AbsoluteLayout ();
				cellLayout.SetBinding (VisualElement.HeightRequestProperty, "CellHeight");
				cellLayout.SetBinding (VisualElement.WidthRequestProperty, "CellWidth");
				cellLayout.GestureRecognizers.Add (new TapGestureRecognizer ());

				var contentHolder = new ContentView ();
				// With all flags proportional, width 0.5 and X 0.5 place the holder's left edge at
				// (1 - 0.5) * 0.5 = 0.25 of the cell, so it fills the middle half horizontally and
				// the full height.
				AbsoluteLayout.SetLayoutBounds (contentHolder, new Rectangle (0.5, 0, 0.5, 1));
				AbsoluteLayout.SetLayoutFlags (contentHolder, AbsoluteLayoutFlags.All);

				var grid = new Grid {
					HorizontalOptions = LayoutOptions.Center
				};
				grid.SetBinding (VisualElement.WidthRequestProperty, "CellWidth");

				var itemTap = new TapGestureRecognizer ();
				itemTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, ".");
				itemTap.Tapped += Name_OnTapped;
				grid.GestureRecognizers.Add (itemTap);

				// The star heights split the grid's height 1:4:1, so 120 units before row spacing
				// become 20, 80 and 20.
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (4, GridUnitType.Star) });
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });

				var starsImage = new Image {
					Aspect = Aspect.AspectFit
				};
				starsImage.SetBinding (Image.SourceProperty, "StarsImagesource");
				Grid.SetRow (starsImage, 0);
				grid.Children.Add (starsImage);

				var backgroundImage = new Image {
					Aspect = Aspect.AspectFit
				};
				Grid.SetRow (backgroundImage, 1);
				backgroundImage.SetBinding (Image.SourceProperty, "BackgroundImageSource");
				grid.Children.Add (backgroundImage);

				// Added after the background image in the same row, so it draws over it. The
				// placeholders show while the image loads and when loading fails.
				var itemImage = new CachedImage {
					LoadingPlaceholder = "my_loading_512.gif",
					ErrorPlaceholder = "picture_loading_failed.png"
				};
				itemImage.SetBinding (CachedImage.SourceProperty, "Imagesource");
				itemImage.Aspect = Aspect.AspectFit;
				Grid.SetRow (itemImage, 1);
				grid.Children.Add (itemImage);

				var favoritesImage = new CachedImage ();
				favoritesImage.SetBinding (CachedImage.SourceProperty, "FavoritesImagesource");
				favoritesImage.SetBinding (VisualElement.WidthRequestProperty, "FavoritesSize");
				favoritesImage.SetBinding (VisualElement.HeightRequestProperty, "FavoritesSize");
				// Binding both IsEnabled and IsVisible to one flag means a hidden favorites icon
				// also ignores taps.
				favoritesImage.SetBinding (VisualElement.IsEnabledProperty, "IsFavoritesVisible");
				favoritesImage.SetBinding (VisualElement.IsVisibleProperty, "IsFavoritesVisible");
				favoritesImage.HorizontalOptions = LayoutOptions.End;
				favoritesImage.VerticalOptions = LayoutOptions.Start;
				// Shares row 1 with the item image. End and Start pin it to the top-right corner,
				// and since it is added later it draws on top.
				Grid.SetRow (favoritesImage, 1);

				var favoritesTap = new TapGestureRecognizer ();
				// The "." path binds the parameter to the whole row item rather than to one of its
				// properties.
				favoritesTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, ".");
				favoritesTap.Tapped += Favorites_OnTapped;
				favoritesImage.GestureRecognizers.Add (favoritesTap);
				grid.Children.Add (favoritesImage);

				var shadowLabel = new Label ();
				Grid.SetRow (shadowLabel, 2);
				shadowLabel.SetBinding (Label.TextProperty, "Name");
				shadowLabel.SetBinding (Label.FontSizeProperty, "FontSize");
				shadowLabel.SetBinding (Label.FontFamilyProperty, "MyFont");
				shadowLabel.SetBinding (Label.FontAttributesProperty, "FontAttributes_");
				shadowLabel.TextColor = Color.White;
				// Offset one unit right and down, and added before nameLabel, so the colored name
				// draws over it and leaves a white edge as a shadow.
				shadowLabel.TranslationX = 1;
				shadowLabel.TranslationY = 1;
				shadowLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				shadowLabel.VerticalOptions = LayoutOptions.FillAndExpand;
				shadowLabel.HorizontalTextAlignment = TextAlignment.Center;
				shadowLabel.VerticalTextAlignment = TextAlignment.Start;
				grid.Children.Add (shadowLabel);

				var nameLabel = new Label ();
				Grid.SetRow (nameLabel, 2);
				nameLabel.SetBinding (Label.TextProperty, "Name");
				nameLabel.SetBinding (Label.FontSizeProperty, "FontSize");
				nameLabel.SetBinding (Label.FontFamilyProperty, "MyFont");
				nameLabel.SetBinding (Label.FontAttributesProperty, "FontAttributes_");

				object blueTextColor;
				// The color is looked up in this view's resources first, then in the
				// application's. The cast requires the found value to be a Color.
				if (!Resources.TryGetValue ("BlueTextLoginColor", out blueTextColor))
					blueTextColor = Application.Current.Resources ["BlueTextLoginColor"];
				nameLabel.TextColor = (Color)blueTextColor;

				nameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				nameLabel.VerticalOptions = LayoutOptions.FillAndExpand;
				nameLabel.HorizontalTextAlignment = TextAlignment.Center;
				nameLabel.VerticalTextAlignment = TextAlignment.Start;
				grid.Children.Add (nameLabel);

				contentHolder.Content = grid;
				cellLayout.Children.Add (contentHolder);

				// The ViewCell wraps the layout so the list can host it as a row.
				return new ViewCell {
					View = cellLayout
				};
			});
		}

	}
}
