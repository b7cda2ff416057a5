/*
 * Shows a list whose rows each take one of five layouts, chosen by a template selector, under a
 * centred strip of seven image buttons. The constructor builds the whole view tree in code, then
 * makes the view its own binding context, so every binding path names one of this class's
 * properties. The strip is shown only while a HeaderWithImage row is off screen, and tapping strip
 * button N scrolls the list to the N-th Header row. The remaining tap handlers open a page modally
 * or flip a row's favorite icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SollaRel
{
    public partial class MyListView : ContentView
    {
        private StackLayout rootStack;
        private StackLayout subMenuBar;
        private Image sub_0;
        private Image sub_1;
        private Image sub_2;
        private Image sub_3;
        private Image sub_4;
        private Image sub_5;
        private Image sub_6;
        private ListView listView;
        private IList<ListItem> listItems;

        public IList<ListItem> ListItems
        {
            get { return listItems; }
            // Raising PropertyChanged here is what makes the list's ItemsSource binding pick up a
            // newly assigned list.
            set { listItems = value; OnPropertyChanged(); }
        }

        public object SelectedItem { get; set; }

        /// <summary>
        /// Raising no change notification, this value is read when the binding context is set, so
        /// later changes do not resize the buttons.
        /// </summary>
        public double SubViewBtnSize { get; set; } = 60;

        public MyListView()
        {
            InitializeComponent();

            // The binding paths set up in InitializeComponent, such as "ListItems" and
            // "SubViewBtnSize", resolve against this view.
            BindingContext = this;
        }

        /// <summary>
        /// Each row layout comes from a loader whose LoadDataTemplate builds one cell. The five
        /// templates are put in the resource dictionary and handed to the selector, which then
        /// becomes the list's ItemTemplate.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            var headerWithImageLoader = new nh { root = this };
            var headerWithImageItemTemplate = new DataTemplate(headerWithImageLoader.LoadDataTemplate);
            headerWithImageLoader.parentValues = new object[] { headerWithImageItemTemplate, resources, this };
            resources.Add("HeaderWithImageItemTemplate", headerWithImageItemTemplate);

            var headerLoader = new ni { root = this };
            var headerItemTemplate = new DataTemplate(headerLoader.LoadDataTemplate);
            headerLoader.parentValues = new object[] { headerItemTemplate, resources, this };
            resources.Add("HeaderItemTemplate", headerItemTemplate);

            var spaceLoader = new nj { root = this };
            var spaceItemTemplate = new DataTemplate(spaceLoader.LoadDataTemplate);
            spaceLoader.parentValues = new object[] { spaceItemTemplate, resources, this };
            resources.Add("SpaceItemTemplate", spaceItemTemplate);

            var singleLoader = new nk { root = this };
            var singleItemTemplate = new DataTemplate(singleLoader.LoadDataTemplate);
            singleLoader.parentValues = new object[] { singleItemTemplate, resources, this };
            resources.Add("SingleItemTemplate", singleItemTemplate);

            var doubleLoader = new nl { root = this };
            var doubleItemTemplate = new DataTemplate(doubleLoader.LoadDataTemplate);
            doubleLoader.parentValues = new object[] { doubleItemTemplate, resources, this };
            resources.Add("DoubleItemTemplate", doubleItemTemplate);

            var productTemplateSelector = new ProductTemplateSelector
            {
                HeaderWithImageItemTemplate = headerWithImageItemTemplate,
                HeaderItemTemplate = headerItemTemplate,
                SpaceItemTemplate = spaceItemTemplate,
                SingleItemTemplate = singleItemTemplate,
                DoubleItemTemplate = doubleItemTemplate
            };
            resources.Add("productTemplateSelector", productTemplateSelector);
            Resources = resources;

            rootStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            subMenuBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(5d),
                IsVisible = false,
                IsEnabled = false
            };

            sub_0 = CreateSubCategoryButton("0", "SollaRel.Resources.UI.btn_books_lv_1.png", true);
            sub_1 = CreateSubCategoryButton("1", "SollaRel.Resources.UI.btn_books_lv_1.png", true);
            sub_2 = CreateSubCategoryButton("2", "SollaRel.Resources.UI.btn_books_lv_1.png", false);
            sub_3 = CreateSubCategoryButton("3", null, false);
            sub_4 = CreateSubCategoryButton("4", null, false);
            sub_5 = CreateSubCategoryButton("5", null, false);
            sub_6 = CreateSubCategoryButton("6", null, false);

            subMenuBar.Children.Add(sub_0);
            subMenuBar.Children.Add(sub_1);
            subMenuBar.Children.Add(sub_2);
            subMenuBar.Children.Add(sub_3);
            subMenuBar.Children.Add(sub_4);
            subMenuBar.Children.Add(sub_5);
            subMenuBar.Children.Add(sub_6);
            rootStack.Children.Add(subMenuBar);

            listView = new ListView(ListViewCachingStrategy.RetainElement)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None
            };
            listView.ItemAppearing += Handle_ItemAppearing;
            listView.ItemDisappearing += Handle_ItemDisappearing;
            listView.SetBinding(ListView.ItemsSourceProperty, "ListItems");
            listView.SetBinding(ListView.SelectedItemProperty, "SelectedItem");
            listView.HasUnevenRows = true;
            listView.ItemTemplate = productTemplateSelector;
            rootStack.Children.Add(listView);

            Content = rootStack;
        }

        /// <summary>
        /// The ClassId holds the button's index as text, which SubCat_Tapped parses. The height is
        /// bound only when bindHeight is true, which holds for buttons 0 and 1. A null resourcePath
        /// leaves the image with no source, as for buttons 3 to 6.
        /// </summary>
        private Image CreateSubCategoryButton(string classId, string resourcePath, bool bindHeight)
        {
            var image = new Image
            {
                ClassId = classId,
                Aspect = Aspect.AspectFit
            };
            image.SetBinding(VisualElement.WidthRequestProperty, "SubViewBtnSize");
            if (bindHeight)
            {
                image.SetBinding(VisualElement.HeightRequestProperty, "SubViewBtnSize");
            }
            if (resourcePath != null)
            {
                // The extension is asked directly for its ImageSource, with no service provider.
                image.Source = (ImageSource)new ImageMultiResourceExtension { Source = resourcePath }.ProvideValue(null);
            }

            // Every strip button gets its own recognizer, and all of them report to SubCat_Tapped.
            var tap = new TapGestureRecognizer();
            tap.Tapped += SubCat_Tapped;
            image.GestureRecognizers.Add(tap);
            return image;
        }

        /// <summary>
        /// Every item is cast to ListItem. Only a HeaderWithImage row coming into view hides and
        /// disables the strip.
        /// </summary>
        private void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (((ListItem)e.Item).Type == ListItemType.HeaderWithImage)
                subMenuBar.IsVisible = subMenuBar.IsEnabled = false;
        }

        /// <summary>
        /// With the appearing handler, this keeps the strip visible only while the image header is
        /// off screen. Scrolling down past it shows the strip, and scrolling back hides it.
        /// </summary>
        private void Handle_ItemDisappearing(object sender, ItemVisibilityEventArgs e)
        {
            if (((ListItem)e.Item).Type == ListItemType.HeaderWithImage)
                subMenuBar.IsVisible = subMenuBar.IsEnabled = true;
        }

        /// <summary>
        /// Button N scrolls the list to the N-th sub-category header; one with no header does nothing.
        /// </summary>
        private void SubCat_Tapped(object sender, EventArgs e)
        {
            // For ClassId "2", this picks the third Header item in ListItems. With only two
            // headers, ElementAtOrDefault returns null and nothing scrolls.
            var header = ListItems.Where(item => item.Type == ListItemType.Header).ElementAtOrDefault(int.Parse(((Element)sender).ClassId));
            if (header != null)
                listView.ScrollTo(header, ScrollToPosition.Start, true);
        }

        private void Name_OnTapped(object sender, EventArgs e)
        {
            // Each tap pushes a new modal page.
            Navigation.PushModalAsync(new NumbersGame1_Page());
        }

        private void Name_OnTapped2(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new NumbersGame1_Page());
        }

        private void Favorites_OnTapped(object sender, EventArgs e)
        {
            var item = (ListItem)((TappedEventArgs)e).Parameter;
            // The tap parameter is taken to be the row's ListItem. Any value other than
            // FavoriteImage becomes FavoriteImage, so a row showing neither image turns favorite
            // first.
            item.FavoritesImagesource = item.FavoritesImagesource == ListItem.FavoriteImage ? ListItem.NotFavoriteImage : ListItem.FavoriteImage;
        }

        private void Favorites_OnTapped2(object sender, EventArgs e)
        {
            var item = (ListItem)((TappedEventArgs)e).Parameter;
            // This does the same toggle for the row's second tile, using its own property.
            item.FavoritesImagesource2 = item.FavoritesImagesource2 == ListItem.FavoriteImage ? ListItem.NotFavoriteImage : ListItem.FavoriteImage;
        }

        // The row template loaders, as the XAML compiler makes them.

        /// <summary>
        /// The category header: its picture and name.
        /// </summary>
        private sealed class nh
        {
            internal object[] parentValues;
            internal MyListView root;

            /// <summary>
            /// The image binds to Imagesource, the label's text and size to Name and FontSize, and
            /// the stack's height to CellHeight.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var image = new Image { Aspect = Aspect.AspectFit };
                image.SetBinding(Image.SourceProperty, "Imagesource");
                var name = new Label { VerticalTextAlignment = TextAlignment.Center };
                name.SetBinding(Label.TextProperty, "Name");
                name.SetBinding(Label.FontSizeProperty, "FontSize");
                var header = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { image, name } };
                header.SetBinding(VisualElement.HeightRequestProperty, "CellHeight");
                return new ViewCell { View = header };
            }
        }

        /// <summary>
        /// A sub-category header: its name.
        /// </summary>
        private sealed class ni
        {
            internal object[] parentValues;
            internal MyListView root;

            internal object LoadDataTemplate()
            {
                var name = new Label { VerticalTextAlignment = TextAlignment.Center };
                name.SetBinding(Label.TextProperty, "Name");
                name.SetBinding(Label.FontSizeProperty, "FontSize");
                // Here the label itself carries the CellHeight row height.
                name.SetBinding(VisualElement.HeightRequestProperty, "CellHeight");
                return new ViewCell { View = name };
            }
        }

        /// <summary>
        /// An empty spacer of the row's height.
        /// </summary>
        private sealed class nj
        {
            internal object[] parentValues;
            internal MyListView root;

            internal object LoadDataTemplate()
            {
                var space = new ContentView();
                space.SetBinding(VisualElement.HeightRequestProperty, "CellHeight");
                return new ViewCell { View = space };
            }
        }

        /// <summary>
        /// The one-tile lesson row.
        /// </summary>
        private sealed class nk
        {
            internal object[] parentValues;
            internal MyListView root;

            internal object LoadDataTemplate()
            {
                // The template is fetched from root and its content built again for every row, so
                // root must be set before the list creates rows.
                return root.CreateItemTemplate().CreateContent();
            }
        }

        /// <summary>
        /// The two-tile lesson row.
        /// </summary>
        private sealed class nl
        {
            internal object[] parentValues;
            internal MyListView root;

            internal object LoadDataTemplate()
            {
                return root.CreateDoubleItemTemplate().CreateContent();
            }
        }
    }
}
