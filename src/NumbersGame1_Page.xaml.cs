/*
 * Runs a pair-matching game of sixteen numbered cards on a page built entirely in code.
 * InitializeComponent builds the layout: a left panel with a restart button and eight dino images,
 * a square play area, a right panel with score and time, a close button and a loading overlay. The
 * first OnSizeAllocated with a real size puts the cards into the square, hides the overlay and
 * calls NewGame, which deals the numbers, turns every card face down and starts a one-second
 * clock. Card_Tapped keeps faceUp, open, numbers and score in step. Sizes, score and time reach
 * the views through bindings to the page's own properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using FFImageLoading;
using FFImageLoading.Forms;
using SQLite;

using HtmlAgilityPack;


namespace SollaRel
{
	public partial class NumbersGame1_Page : ContentPage
	{
		/// <summary>
		/// Root of the page, set as Content at the end of InitializeComponent.
		/// </summary>
		AbsoluteLayout mainRootLayout;
		/// <summary>
		/// Colored dino images, one per pair. Each sits over a gray image in the same grid cell.
		/// </summary>
		Image small_dino_01;
		Image small_dino_02;
		Image small_dino_03;
		Image small_dino_04;
		Image small_dino_05;
		Image small_dino_06;
		Image small_dino_07;
		Image small_dino_08;
		/// <summary>
		/// The square play area. Its empty child list is how OnSizeAllocated tells that the cards
		/// have not been placed yet.
		/// </summary>
		AbsoluteLayout yellowSquare;
		/// <summary>
		/// Loading overlay, visible from construction until the first sized layout. Its visibility
		/// also backs IsGifVisible.
		/// </summary>
		Grid loadingView;
		/// <summary>
		/// The overlay's close image. InitializeComponent builds it hidden and disabled, and the
		/// constructor then turns it on.
		/// </summary>
		Image LoadingCloseBtn;

		/// <summary>
		/// One generator for all pages, used only by the shuffle in NewGame.
		/// </summary>
		static readonly Random random = new Random ();
		/// <summary>
		/// Colored dinos in the order they light up: index n is shown for the (n+1)th pair found,
		/// so score is always the next index.
		/// </summary>
		internal readonly Image[] dinos;
		/// <summary>
		/// Cards indexed 0 to 15, row by row. The same index is the tap's CommandParameter and the
		/// index into numbers and faceUp.
		/// </summary>
		readonly MyLabel[] cards = new MyLabel[16];
		/// <summary>
		/// True for every card showing its number, whether matched or still in open.
		/// </summary>
		readonly bool[] faceUp = new bool[16];
		// The face-up cards that are not yet a pair: one waiting for its pair, or two that differ.
		readonly List<int> open = new List<int> ();
		/// <summary>
		/// Each value from 1 to 8 is on exactly two cards. numbers[card] is what that card shows
		/// when face up.
		/// </summary>
		internal int[] numbers;
		/// <summary>
		/// Pairs found in the current game, from 0 to 8. Reaching 8 stops the clock.
		/// </summary>
		int score;
		int seconds;
		/// <summary>
		/// Games started or closed so far. Each clock keeps the value it began with and stops once
		/// this differs.
		/// </summary>
		int game;

		public NumbersGame1_Page ()
		{
			// This must run before the next line, because it assigns the small_dino fields that
			// the array reads; earlier, the array would hold nulls.
			InitializeComponent ();
			dinos = new[] { small_dino_01, small_dino_02, small_dino_03, small_dino_04, small_dino_05, small_dino_06, small_dino_07, small_dino_08 };
			for (int card = 0; card < cards.Length; card++) {
				cards [card] = new MyLabel ();
				// Four rows of four cards, each a little under a quarter of the square.
				AbsoluteLayout.SetLayoutBounds (cards [card], new Rectangle (card % 4 / 3d, card / 4 / 3d, 0.23, 0.23));
				AbsoluteLayout.SetLayoutFlags (cards [card], AbsoluteLayoutFlags.All);
				cards [card].BackgroundColor = ResourceColor ("BackgroundBlueColor");
				cards [card].TextColor = Color.White;
				cards [card].HorizontalTextAlignment = TextAlignment.Center;
				cards [card].VerticalTextAlignment = TextAlignment.Center;
				// The binding resolves only once the card sits inside the page's tree, where it
				// inherits BindingContext = this.
				cards [card].SetBinding (Label.FontSizeProperty, "ScoreFontSize");
				var cardTap = new TapGestureRecognizer ();
				// The card's index travels with the tap, and Card_Tapped casts it back to find the
				// card.
				cardTap.CommandParameter = card;
				cardTap.Tapped += Card_Tapped;
				cards [card].GestureRecognizers.Add (cardTap);
			}
			// Showing the overlay's close button lets MenuButton_Tapped leave the page while the
			// overlay is still up.
			LoadingCloseBtn.IsEnabled = true;
			LoadingCloseBtn.IsVisible = true;
			// Every SetBinding path names a property of this page. Computed values refresh only
			// when OnPropertyChanged names them or passes an empty name.
			BindingContext = this;
		}

		// The play area is a square as high as the page, and the two panels share the width beside it.
		public double GameHeight => Height;
		/// <summary>
		/// For example, at 1280 by 720 the square is 720, each panel is 280, UIWidth is 252 and
		/// ScoreFontSize is 60.
		/// </summary>
		public double MenuWidth => (Width - Height) / 2;
		public double UIWidth => MenuWidth * 0.9;
		public double CloseBtnSize => Height / 8;
		public double SmallTextSize => Height / 20;
		public double SmallScoreFontSize => Height / 24;
		public double ScoreFontSize => Height / 12;
		public string ScoreText => score.ToString ();
		/// <summary>
		/// Minutes, then seconds padded to two digits: 75 gives "1:15" and 5 gives "0:05".
		/// </summary>
		public string TimeText => $"{seconds / 60}:{seconds % 60:00}";
		public string LoadingWaitText { get; } = Translated ("game_loading");
		public string GifSource { get; } = "my_loading_512.gif";
		/// <summary>
		/// This reads the overlay's current visibility, so the bound gif follows it only when a
		/// change notification is raised.
		/// </summary>
		public bool IsGifVisible => loadingView.IsVisible;

		/// <summary>
		/// Once the page has its size the cards are laid in the square, the loading overlay hides
		/// and the game begins.
		/// </summary>
		protected override void OnSizeAllocated (double width, double height)
		{
			base.OnSizeAllocated (width, height);
			// Early layout passes may report a zero size. The child-count check makes placing the
			// cards and starting a game happen once, while later resizes only refresh bindings.
			if (width > 0 && height > 0 && yellowSquare.Children.Count == 0) {
				foreach (var card in cards)
					yellowSquare.Children.Add (card);
				loadingView.IsVisible = false;
				NewGame ();
			}
			// An empty name tells the bindings that every value of the page has changed.
			OnPropertyChanged (string.Empty);
		}

		void NewGame ()
		{
			// Range 0..15 mapped through card % 8 + 1 gives 1..8 twice. Ordering by random keys
			// then shuffles them, so card 0 may hold any value.
			numbers = Enumerable.Range (0, cards.Length).Select (card => card % 8 + 1).OrderBy (card => random.Next ()).ToArray ();
			// Every card, including those matched in an earlier game, shows "?" again and has
			// faceUp cleared.
			for (int card = 0; card < cards.Length; card++)
				Turn (card, false);
			open.Clear ();
			foreach (var dino in dinos)
				dino.IsVisible = false;
			score = 0;
			seconds = 0;
			OnPropertyChanged (string.Empty);
			// The clock below keeps this value, so a later NewGame or close makes it stop.
			int thisGame = ++game;
			// The clock stops when all eight pairs are found, or when the game is restarted or closed.
			Device.StartTimer (TimeSpan.FromSeconds (1), () => {
				// Returning false ends the timer. For example, restarting at 0:30 moves game from
				// 1 to 2; the old clock sees 1 ≠ 2 at its next tick and stops, while the new clock
				// counts from 0.
				if (thisGame != game || score == 8)
					return false;
				seconds++;
				OnPropertyChanged (nameof (TimeText));
				return true;
			});
		}

		void Turn (int card, bool up)
		{
			faceUp [card] = up;
			// Face-down cards show "?", so a value is visible only while faceUp is true.
			cards [card].Text = up ? numbers [card].ToString () : "?";
		}

		void Card_Tapped (object sender, EventArgs e)
		{
			// The parameter is the index set as CommandParameter when the cards were built.
			int card = (int)((TappedEventArgs)e).Parameter;
			// Taps on face-up cards do nothing. This covers matched cards, the waiting card and a
			// mismatched pair, which stays up until a face-down card is tapped.
			if (faceUp [card])
				return;
			// A matched pair clears open at once, so open holds two cards only after a mismatch.
			if (open.Count == 2) {
				// Two cards that differ turn face down at the next tap.
				Turn (open [0], false);
				Turn (open [1], false);
				open.Clear ();
			}
			Turn (card, true);
			open.Add (card);
			// open[0] is the earlier card and card is the one just turned. For example, values 3
			// and 3 clear open, show dinos[0] and make score 1. Values 3 and 5 stay up in open.
			if (open.Count == 2 && numbers [open [0]] == numbers [card]) {
				open.Clear ();
				// Each match uses up two face-down cards of the sixteen, so there are at most 8
				// matches, and the index stays within 0 to 7.
				dinos [score++].IsVisible = true;
				OnPropertyChanged (nameof (ScoreText));
			}
		}

		/// <summary>
		/// "RestartBtn" begins a new game; "CloseBtn", the page's close button or the loading
		/// overlay's, closes the page and stops the clock.
		/// </summary>
		void MenuButton_Tapped (object sender, EventArgs e)
		{
			// Only the ClassId tells the buttons apart. Any other id, including both elements
			// named "CloseBtn", takes the close branch.
			if (((Element)sender).ClassId == "RestartBtn") {
				NewGame ();
			} else {
				// Raising the counter makes the running clock stop at its next tick.
				game++;
				Navigation.PopModalAsync ();
			}
		}

		private void InitializeComponent ()
		{
			mainRootLayout = new AbsoluteLayout ();
			mainRootLayout.BackgroundColor = ResourceColor ("BackgroundBlueColor");

			// A pattern covering the whole page, kept at its aspect ratio. Children added later
			// draw above it.
			var pattern = new Forms9Patch.Image ();
			AbsoluteLayout.SetLayoutBounds (pattern, new Rectangle (0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags (pattern, AbsoluteLayoutFlags.All);
			pattern.Source = ResourceImage ("SollaRel.Resources.UI.pattern.png");
			pattern.Fill = Forms9Patch.Fill.AspectFit;
			mainRootLayout.Children.Add (pattern);

			// A gradient stretched over the full page, above the pattern.
			var gradient = new Image ();
			AbsoluteLayout.SetLayoutBounds (gradient, new Rectangle (0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags (gradient, AbsoluteLayoutFlags.All);
			gradient.Source = ResourceImage ("SollaRel.Resources.FINDTHEPAIR.trans_gradient.png");
			gradient.Aspect = Aspect.Fill;
			mainRootLayout.Children.Add (gradient);

			// left panel: restart button and progress dinos
			var leftPanel = new AbsoluteLayout ();
			// Pinned to the left edge and centered vertically. The size comes from bindings rather
			// than the bounds.
			AbsoluteLayout.SetLayoutBounds (leftPanel, new Rectangle (0, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			AbsoluteLayout.SetLayoutFlags (leftPanel, AbsoluteLayoutFlags.PositionProportional);
			leftPanel.SetBinding (VisualElement.WidthRequestProperty, "MenuWidth");
			leftPanel.SetBinding (VisualElement.HeightRequestProperty, "GameHeight");

			// Two equal columns and five equal rows: row 0 holds the restart button across both
			// columns, and rows 1 to 4 hold the dinos.
			var menuGrid = new Grid ();
			AbsoluteLayout.SetLayoutBounds (menuGrid, new Rectangle (0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			AbsoluteLayout.SetLayoutFlags (menuGrid, AbsoluteLayoutFlags.PositionProportional);
			menuGrid.RowSpacing = 2;
			menuGrid.ColumnSpacing = 2;
			menuGrid.SetBinding (VisualElement.HeightRequestProperty, "GameHeight");
			menuGrid.SetBinding (VisualElement.WidthRequestProperty, "UIWidth");
			menuGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
			menuGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
			for (int i = 0; i < 5; i++) {
				menuGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });
			}

			// MenuButton_Tapped checks this ClassId. Taps on the image or label inside reach this
			// recognizer, whose sender is this layout.
			var restartBtn = new AbsoluteLayout ();
			restartBtn.ClassId = "RestartBtn";
			Grid.SetRow (restartBtn, 0);
			Grid.SetColumn (restartBtn, 0);
			Grid.SetColumnSpan (restartBtn, 2);
			var restartTap = new TapGestureRecognizer ();
			restartTap.Tapped += MenuButton_Tapped;
			restartBtn.GestureRecognizers.Add (restartTap);

			var restartImageView = new ContentView ();
			AbsoluteLayout.SetLayoutBounds (restartImageView, new Rectangle (0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags (restartImageView, AbsoluteLayoutFlags.All);
			var restartImage = new Image ();
			restartImage.ClassId = "RestartBtnIMAGE";
			restartImage.Source = ResourceImage ("SollaRel.Resources.UI.btnblue_x1_5.png");
			restartImage.Aspect = Aspect.AspectFit;
			restartImageView.Content = restartImage;
			restartBtn.Children.Add (restartImageView);

			var restartLabel = new MyLabel ();
			restartLabel.Text = Translated ("game_restart");
			AbsoluteLayout.SetLayoutBounds (restartLabel, new Rectangle (0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags (restartLabel, AbsoluteLayoutFlags.All);
			restartLabel.HorizontalTextAlignment = TextAlignment.Center;
			restartLabel.VerticalTextAlignment = TextAlignment.Center;
			restartLabel.SetBinding (Label.FontSizeProperty, "SmallTextSize");
			restartLabel.TextColor = ResourceColor ("ButtonBlueTextColor");
			restartBtn.Children.Add (restartLabel);
			menuGrid.Children.Add (restartBtn);

			// In each cell the gray image is added before the colored one, so the colored one
			// draws on top. Hiding it leaves the gray one showing. Column 0 takes dinos 1 to 4,
			// and column 1 takes dinos 5 to 8.
			AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_gray.png", 0, 1);
			small_dino_01 = AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_color.png", 0, 1);
			AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_gray.png", 0, 2);
			small_dino_02 = AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_color.png", 0, 2);
			AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_gray.png", 0, 3);
			small_dino_03 = AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_color.png", 0, 3);
			AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_gray.png", 0, 4);
			small_dino_04 = AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_color.png", 0, 4);
			AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_gray.png", 1, 1);
			small_dino_05 = AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_color.png", 1, 1);
			AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_gray.png", 1, 2);
			small_dino_06 = AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_color.png", 1, 2);
			AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_gray.png", 1, 3);
			small_dino_07 = AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_color.png", 1, 3);
			AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_gray.png", 1, 4);
			small_dino_08 = AddSmallDino (menuGrid, "SollaRel.Resources.FINDTHEPAIR.small_dino_color.png", 1, 4);

			leftPanel.Children.Add (menuGrid);
			mainRootLayout.Children.Add (leftPanel);

			// play area
			yellowSquare = new AbsoluteLayout ();
			// Centered with width and height both bound to GameHeight. The two MenuWidth panels
			// fill the width left on either side.
			AbsoluteLayout.SetLayoutBounds (yellowSquare, new Rectangle (0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			AbsoluteLayout.SetLayoutFlags (yellowSquare, AbsoluteLayoutFlags.PositionProportional);
			yellowSquare.BackgroundColor = ResourceColor ("YellowColor");
			yellowSquare.SetBinding (VisualElement.WidthRequestProperty, "GameHeight");
			yellowSquare.SetBinding (VisualElement.HeightRequestProperty, "GameHeight");
			mainRootLayout.Children.Add (yellowSquare);

			// right panel: score and time
			var rightPanel = new AbsoluteLayout ();
			AbsoluteLayout.SetLayoutBounds (rightPanel, new Rectangle (1, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			AbsoluteLayout.SetLayoutFlags (rightPanel, AbsoluteLayoutFlags.PositionProportional);
			rightPanel.SetBinding (VisualElement.WidthRequestProperty, "MenuWidth");
			rightPanel.SetBinding (VisualElement.HeightRequestProperty, "GameHeight");

			var scoreGrid = new Grid ();
			AbsoluteLayout.SetLayoutBounds (scoreGrid, new Rectangle (0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			scoreGrid.RowSpacing = 0;
			AbsoluteLayout.SetLayoutFlags (scoreGrid, AbsoluteLayoutFlags.PositionProportional);
			scoreGrid.SetBinding (VisualElement.HeightRequestProperty, "GameHeight");
			scoreGrid.SetBinding (VisualElement.WidthRequestProperty, "UIWidth");
			// Star weights that sum to 1256; for example, row 1 gets 204/1256 of GameHeight. The
			// score block spans rows 1 to 4, with title in row 2 and value in row 3. The time
			// block repeats this in rows 6 to 9.
			foreach (var rowHeight in new double[] { 90, 204, 76, 123, 90, 90, 204, 76, 123, 90, 90 }) {
				scoreGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (rowHeight, GridUnitType.Star) });
			}

			var scoreImage = new Image ();
			Grid.SetRow (scoreImage, 1);
			Grid.SetRowSpan (scoreImage, 4);
			scoreImage.Source = ResourceImage ("SollaRel.Resources.FINDTHEPAIR.score.png");
			scoreImage.Aspect = Aspect.AspectFit;
			scoreGrid.Children.Add (scoreImage);

			var scoreTitle = new MyLabel ();
			Grid.SetRow (scoreTitle, 2);
			scoreTitle.HorizontalTextAlignment = TextAlignment.Center;
			scoreTitle.VerticalTextAlignment = TextAlignment.Center;
			scoreTitle.Text = Translated ("game_score");
			scoreTitle.SetBinding (Label.FontSizeProperty, "SmallScoreFontSize");
			scoreTitle.TextColor = Color.White;
			scoreGrid.Children.Add (scoreTitle);

			var scoreValue = new MyLabel ();
			Grid.SetRow (scoreValue, 3);
			scoreValue.HorizontalTextAlignment = TextAlignment.Center;
			scoreValue.VerticalTextAlignment = TextAlignment.Center;
			// Updated when Card_Tapped raises ScoreText, or when NewGame or OnSizeAllocated raise
			// an empty name.
			scoreValue.SetBinding (Label.TextProperty, "ScoreText");
			scoreValue.SetBinding (Label.FontSizeProperty, "ScoreFontSize");
			scoreValue.TextColor = Color.White;
			scoreGrid.Children.Add (scoreValue);

			var timeImage = new Image ();
			Grid.SetRow (timeImage, 6);
			Grid.SetRowSpan (timeImage, 4);
			timeImage.Source = ResourceImage ("SollaRel.Resources.FINDTHEPAIR.time.png");
			timeImage.Aspect = Aspect.AspectFit;
			scoreGrid.Children.Add (timeImage);

			var timeTitle = new MyLabel ();
			Grid.SetRow (timeTitle, 7);
			timeTitle.HorizontalTextAlignment = TextAlignment.Center;
			timeTitle.VerticalTextAlignment = TextAlignment.Center;
			timeTitle.Text = Translated ("game_time");
			timeTitle.SetBinding (Label.FontSizeProperty, "SmallScoreFontSize");
			timeTitle.TextColor = Color.White;
			scoreGrid.Children.Add (timeTitle);

			var timeValue = new MyLabel ();
			Grid.SetRow (timeValue, 8);
			timeValue.HorizontalTextAlignment = TextAlignment.Center;
			timeValue.VerticalTextAlignment = TextAlignment.Center;
			// The clock raises TimeText on each tick.
			timeValue.SetBinding (Label.TextProperty, "TimeText");
			timeValue.SetBinding (Label.FontSizeProperty, "ScoreFontSize");
			timeValue.TextColor = Color.White;
			scoreGrid.Children.Add (timeValue);

			rightPanel.Children.Add (scoreGrid);
			mainRootLayout.Children.Add (rightPanel);

			// close button
			var closeBtn = new ContentView ();
			// Any ClassId other than "RestartBtn" makes MenuButton_Tapped close the page.
			closeBtn.ClassId = "CloseBtn";
			AbsoluteLayout.SetLayoutBounds (closeBtn, new Rectangle (1, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			AbsoluteLayout.SetLayoutFlags (closeBtn, AbsoluteLayoutFlags.PositionProportional);
			closeBtn.SetBinding (VisualElement.WidthRequestProperty, "CloseBtnSize");
			closeBtn.SetBinding (VisualElement.HeightRequestProperty, "CloseBtnSize");
			var closeTap = new TapGestureRecognizer ();
			closeTap.Tapped += MenuButton_Tapped;
			closeBtn.GestureRecognizers.Add (closeTap);

			var closeLayout = new AbsoluteLayout ();
			var closeImage = new Image ();
			// The image takes 90% of the button area, anchored at its bottom-left corner.
			AbsoluteLayout.SetLayoutBounds (closeImage, new Rectangle (0, 1, 0.9, 0.9));
			AbsoluteLayout.SetLayoutFlags (closeImage, AbsoluteLayoutFlags.All);
			closeImage.Source = ResourceImage ("SollaRel.Resources.COMMON.btn_close.png");
			closeImage.Aspect = Aspect.AspectFit;
			closeLayout.Children.Add (closeImage);
			closeBtn.Content = closeLayout;
			mainRootLayout.Children.Add (closeBtn);

			// loading overlay
			loadingView = new Grid ();
			AbsoluteLayout.SetLayoutBounds (loadingView, new Rectangle (0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags (loadingView, AbsoluteLayoutFlags.All);
			// Rows in the ratio 1:10:1: the label sits in the top row and the gif in the middle
			// one.
			loadingView.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });
			loadingView.RowDefinitions.Add (new RowDefinition { Height = new GridLength (10, GridUnitType.Star) });
			loadingView.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });

			var loadingLabel = new Label ();
			Grid.SetRow (loadingLabel, 0);
			loadingLabel.SetBinding (Label.TextProperty, "LoadingWaitText");
			loadingLabel.FontSize = Device.GetNamedSize (NamedSize.Medium, typeof (Label));
			loadingLabel.TextColor = Color.White;
			loadingLabel.HorizontalOptions = LayoutOptions.Center;
			loadingLabel.VerticalOptions = LayoutOptions.Center;
			loadingView.Children.Add (loadingLabel);

			var loadingGif = new CachedImage ();
			Grid.SetRow (loadingGif, 1);
			loadingGif.SetBinding (CachedImage.SourceProperty, "GifSource");
			loadingGif.SetBinding (VisualElement.IsVisibleProperty, "IsGifVisible");
			loadingGif.Aspect = Aspect.AspectFit;
			loadingView.Children.Add (loadingGif);

			LoadingCloseBtn = new Image ();
			// This shares the page close button's id, so the same handler closes from here.
			LoadingCloseBtn.ClassId = "CloseBtn";
			Grid.SetRow (LoadingCloseBtn, 0);
			// Spans all three rows and sits top-right, over the label and the gif.
			Grid.SetRowSpan (LoadingCloseBtn, 3);
			LoadingCloseBtn.IsEnabled = false;
			LoadingCloseBtn.IsVisible = false;
			LoadingCloseBtn.HorizontalOptions = LayoutOptions.End;
			LoadingCloseBtn.VerticalOptions = LayoutOptions.Start;
			LoadingCloseBtn.SetBinding (VisualElement.WidthRequestProperty, "CloseBtnSize");
			LoadingCloseBtn.SetBinding (VisualElement.HeightRequestProperty, "CloseBtnSize");
			LoadingCloseBtn.Source = ResourceImage ("SollaRel.Resources.COMMON.btn_close.png");
			LoadingCloseBtn.Aspect = Aspect.AspectFit;
			var loadingCloseTap = new TapGestureRecognizer ();
			loadingCloseTap.Tapped += MenuButton_Tapped;
			LoadingCloseBtn.GestureRecognizers.Add (loadingCloseTap);
			loadingView.Children.Add (LoadingCloseBtn);

			mainRootLayout.Children.Add (loadingView);

			Content = mainRootLayout;
		}

		/// <summary>
		/// Returns the image so the caller can keep the colored ones in the small_dino fields.
		/// </summary>
		private static Image AddSmallDino (Grid grid, string source, int column, int row)
		{
			var image = new Image ();
			Grid.SetColumn (image, column);
			Grid.SetRow (image, row);
			image.Source = ResourceImage (source);
			image.Aspect = Aspect.AspectFit;
			grid.Children.Add (image);
			return image;
		}

		private static ImageSource ResourceImage (string source)
		{
			// The extension is called directly with no service provider, and its result is cast to
			// ImageSource.
			return (ImageSource)new ImageMultiResourceExtension { Source = source }.ProvideValue (null);
		}

		private static string Translated (string key)
		{
			return (string)new TranslateExtension { Text = key }.ProvideValue (null);
		}

		private static Color ResourceColor (string key)
		{
			// The resource indexer throws when the key is absent, and the cast requires a Color
			// value.
			return (Color)Application.Current.Resources[key];
		}
	}
}
