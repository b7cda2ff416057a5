/*
 * Builds the list row template that shows two items side by side, each half with a stars image, a
 * layered picture area and a shadowed name. Each row is a ViewCell holding a two-column grid, and
 * each column holds a three-row grid with the same layout. Every value comes through bindings on
 * the row's binding context. The left item uses unsuffixed property names and the right item uses
 * names ending in "2", while sizes, fonts, background and padding are shared by both halves. Taps
 * on each half's favorites icon and cell go to separate handlers of this class, so the handler
 * alone tells which item was hit.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SollaRel
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyListView : ContentView
    {
        /// <summary>
        /// The factory lambda runs each time the list creates a cell, so every cell gets its own
        /// view tree and its own handler subscriptions.
        /// </summary>
        private DataTemplate CreateDoubleItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // Two star columns split the row width equally after the 15-unit gap. For example,
                // a 315-wide row gives each column 150.
                Grid grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 15,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                    },
                    GestureRecognizers =
                    {
                        new TapGestureRecognizer()
                    }
                };
                // Row height comes from the bound CellHeight, not from the content, so the two
                // halves always share one height.
                grid.SetBinding(VisualElement.HeightRequestProperty, "CellHeight");

                // The top and bottom row heights are bound, while the middle row is fixed at 4*.
                // If both bound heights are 1* and the cell is 300 high, the middle gets 4/6 = 200
                // and the other rows get 50 each.
                RowDefinition firstRow = new RowDefinition();
                firstRow.SetBinding(RowDefinition.HeightProperty, "FistRowHeight");
                RowDefinition lastRow = new RowDefinition();
                lastRow.SetBinding(RowDefinition.HeightProperty, "LastRowHeight");
                Grid content = new Grid
                {
                    RowDefinitions =
                    {
                        firstRow,
                        new RowDefinition { Height = new GridLength(4, GridUnitType.Star) },
                        lastRow,
                    }
                };

                Image stars = new Image
                {
                    Aspect = Aspect.AspectFit
                };
                stars.SetBinding(Image.SourceProperty, "StarsImagesource");
                // The stars image sits alone in row 0, above the picture area.
                content.Children.Add(stars, 0, 0);

                Image background = new Image
                {
                    Aspect = Aspect.AspectFit
                };
                background.SetBinding(Image.SourceProperty, "BackgroundImageSource");
                // The background, main image and favorites icon all share row 1. Later children
                // draw on top, so this order puts the background at the bottom and the icon above
                // everything.
                content.Children.Add(background, 0, 1);

                CachedImage mainImage = new CachedImage()
                {
                    LoadingPlaceholder="my_loading_512.gif",
                    ErrorPlaceholder="picture_loading_failed.png",
                    Aspect = Aspect.AspectFit
                };
                mainImage.SetBinding(CachedImage.SourceProperty, "Imagesource");
                // The bound margin insets the picture inside the background image that shares its
                // row.
                mainImage.SetBinding(View.MarginProperty, "MainImagePadding");
                content.Children.Add(mainImage, 0, 1);

                TapGestureRecognizer favoritesTap = new TapGestureRecognizer();
                // Binding CommandParameter to "." passes the whole row object, which the handler
                // receives through the tapped event arguments.
                favoritesTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                favoritesTap.Tapped += Favorites_OnTapped;
                // End/Start alignment pins the icon to the top-right corner of the picture area,
                // and its size comes from the bound FavoritesSize.
                CachedImage favorites = new CachedImage()
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    GestureRecognizers =
                    {
                        favoritesTap
                    }
                };
                favorites.SetBinding(CachedImage.SourceProperty, "FavoritesImagesource");
                favorites.SetBinding(VisualElement.WidthRequestProperty, "FavoritesSize");
                favorites.SetBinding(VisualElement.HeightRequestProperty, "FavoritesSize");
                // IsEnabled and IsVisible share one flag, so a hidden icon also stops taking taps.
                favorites.SetBinding(VisualElement.IsEnabledProperty, "IsFavoritesVisible");
                favorites.SetBinding(VisualElement.IsVisibleProperty, "IsFavoritesVisible");
                content.Children.Add(favorites, 0, 1);

                // The white copy is shifted 1 unit right and down and is added before the coloured
                // label in the same cell, so it draws underneath as a drop shadow. Its bindings
                // must stay identical to nameLabel's, or the two texts will not line up.
                Label shadowLabel = new Label
                {
                    TextColor = Color.White,
                    TranslationY = 1,
                    TranslationX = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Start
                };
                shadowLabel.SetBinding(Label.TextProperty, "Name");
                shadowLabel.SetBinding(Label.FontSizeProperty, "FontSize");
                shadowLabel.SetBinding(Label.FontFamilyProperty, "MyFont");
                shadowLabel.SetBinding(Label.FontAttributesProperty, "FontAttributes_");
                content.Children.Add(shadowLabel, 0, 2);

                // The colour is read from the application resources when each cell is built. A
                // missing key makes the ResourceDictionary indexer throw, and a non-Color value
                // makes the cast throw.
                Label nameLabel = new Label
                {
                    TextColor = (Color)Application.Current.Resources["BlueTextLoginColor"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Start
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.SetBinding(Label.FontSizeProperty, "FontSize");
                nameLabel.SetBinding(Label.FontFamilyProperty, "MyFont");
                nameLabel.SetBinding(Label.FontAttributesProperty, "FontAttributes_");
                content.Children.Add(nameLabel, 0, 2);

                TapGestureRecognizer nameTap = new TapGestureRecognizer();
                nameTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                nameTap.Tapped += Name_OnTapped;
                // The ContentView holds the left half's content and carries the name tap, so taps
                // on this half that are not handled elsewhere reach Name_OnTapped. End alignment
                // with the bound CellWidth pushes the half toward the centre gap.
                ContentView cell = new ContentView
                {
                    HorizontalOptions = LayoutOptions.End,
                    Content = content,
                    GestureRecognizers =
                    {
                        nameTap
                    }
                };
                cell.SetBinding(VisualElement.WidthRequestProperty, "CellWidth");
                // The left half goes into column 0 of the outer grid.
                grid.Children.Add(cell, 0, 0);

                // The right half repeats the left layout. Only the stars, picture, favorites
                // image, favorites visibility and name use the "2" properties; the row heights,
                // background, padding, icon size and fonts reuse the shared ones.
                RowDefinition firstRow2 = new RowDefinition();
                firstRow2.SetBinding(RowDefinition.HeightProperty, "FistRowHeight");
                RowDefinition lastRow2 = new RowDefinition();
                lastRow2.SetBinding(RowDefinition.HeightProperty, "LastRowHeight");
                Grid content2 = new Grid
                {
                    RowDefinitions =
                    {
                        firstRow2,
                        new RowDefinition { Height = new GridLength(4, GridUnitType.Star) },
                        lastRow2,
                    }
                };

                Image stars2 = new Image
                {
                    Aspect = Aspect.AspectFit
                };
                stars2.SetBinding(Image.SourceProperty, "StarsImagesource2");
                content2.Children.Add(stars2, 0, 0);

                Image background2 = new Image
                {
                    Aspect = Aspect.AspectFit
                };
                background2.SetBinding(Image.SourceProperty, "BackgroundImageSource");
                content2.Children.Add(background2, 0, 1);

                CachedImage mainImage2 = new CachedImage()
                {
                    LoadingPlaceholder="my_loading_512.gif",
                    ErrorPlaceholder="picture_loading_failed.png",
                    Aspect = Aspect.AspectFit
                };
                mainImage2.SetBinding(CachedImage.SourceProperty, "Imagesource2");
                mainImage2.SetBinding(View.MarginProperty, "MainImagePadding");
                content2.Children.Add(mainImage2, 0, 1);

                // The parameter is again the whole row object, which is shared by both halves.
                // Subscribing a separate handler is what tells the code that the right item was
                // tapped.
                TapGestureRecognizer favoritesTap2 = new TapGestureRecognizer();
                favoritesTap2.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                favoritesTap2.Tapped += Favorites_OnTapped2;
                CachedImage favorites2 = new CachedImage()
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    GestureRecognizers =
                    {
                        favoritesTap2
                    }
                };
                favorites2.SetBinding(CachedImage.SourceProperty, "FavoritesImagesource2");
                favorites2.SetBinding(VisualElement.WidthRequestProperty, "FavoritesSize");
                favorites2.SetBinding(VisualElement.HeightRequestProperty, "FavoritesSize");
                // The right icon has its own visibility flag, so each item can show or hide its
                // favorites icon on its own.
                favorites2.SetBinding(VisualElement.IsEnabledProperty, "IsFavoritesVisible2");
                favorites2.SetBinding(VisualElement.IsVisibleProperty, "IsFavoritesVisible2");
                content2.Children.Add(favorites2, 0, 1);

                Label shadowLabel2 = new Label
                {
                    TextColor = Color.White,
                    TranslationY = 1,
                    TranslationX = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Start
                };
                shadowLabel2.SetBinding(Label.TextProperty, "Name2");
                shadowLabel2.SetBinding(Label.FontSizeProperty, "FontSize");
                shadowLabel2.SetBinding(Label.FontFamilyProperty, "MyFont");
                shadowLabel2.SetBinding(Label.FontAttributesProperty, "FontAttributes_");
                // The shadow and coloured labels follow the same order rule as the left half: the
                // white copy first, so it stays underneath.
                content2.Children.Add(shadowLabel2, 0, 2);

                Label nameLabel2 = new Label
                {
                    TextColor = (Color)Application.Current.Resources["BlueTextLoginColor"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Start
                };
                nameLabel2.SetBinding(Label.TextProperty, "Name2");
                nameLabel2.SetBinding(Label.FontSizeProperty, "FontSize");
                nameLabel2.SetBinding(Label.FontFamilyProperty, "MyFont");
                nameLabel2.SetBinding(Label.FontAttributesProperty, "FontAttributes_");
                content2.Children.Add(nameLabel2, 0, 2);

                TapGestureRecognizer nameTap2 = new TapGestureRecognizer();
                nameTap2.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                nameTap2.Tapped += Name_OnTapped2;
                // Start alignment mirrors the left half's End, so both halves hug the gap between
                // the columns.
                ContentView cell2 = new ContentView
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Content = content2,
                    GestureRecognizers =
                    {
                        nameTap2
                    }
                };
                cell2.SetBinding(VisualElement.WidthRequestProperty, "CellWidth");
                // The right half goes into column 1.
                grid.Children.Add(cell2, 1, 0);

                // Each ViewCell displays two items, so each object bound to one row must supply
                // the fields for both of them.
                return new ViewCell { View = grid };
            });
        }
    }
}
