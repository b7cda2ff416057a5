/*
 * Drives the catalogue through Phone's text commands. The tests check that each row gets the view
 * of its kind, that both tiles open the game page, and that favourite markers toggle
 * independently. They also check that a button bar appears once the top header scrolls off and
 * scrolls the list to a level header. xUnit creates a new instance per test, so each test gets its
 * own Phone.
 */
using System;
using System.Linq;
using SollaRel;
using Xamarin.Forms;
using Xunit;

// On the first screen [1] is the one-tile row, [2] its tile, [3] its marker, [5] and [7] the two
// tiles of the two-tile row, [6] and [8] their markers. With the bar shown, [1] to [7] are its buttons.
public class MyListViewTests
{
	readonly Phone phone = new Phone ();

	[Fact]
	public void EachRowHasTheTemplateOfItsKind ()
	{
		// The list is the second child of the StackLayout that forms MyListView's Content.
		var listView = (ListView)((StackLayout)((MyListView)((ContentPage)phone.App.MainPage).Content).Content).Children [1];
		// Indexed by the enum's integer value: HeaderWithImage 0 maps to StackLayout, and so on up
		// to Double 4, which maps to Grid. Reordering ListItemType breaks this table.
		var views = new[] { typeof (StackLayout), typeof (Label), typeof (ContentView), typeof (AbsoluteLayout), typeof (Grid) };
		foreach (ListItem item in listView.ItemsSource)
			Assert.IsType (views [(int)item.Type], ((ViewCell)listView.TemplatedItems [listView.TemplatedItems.GetGlobalIndexOfItem (item)]).View);
	}

	[Fact]
	public void BothTilesOpenTheirLesson ()
	{
		phone.Screen ();
		Assert.StartsWith ("NumbersGame1_Page", phone.Run ("tap 2"));
		// Tap 18 is the game page's close button, which returns to the list before the two-tile
		// row's left tile, [7], is tried.
		Assert.StartsWith ("ContentPage", phone.Run ("tap 18"));
		Assert.StartsWith ("NumbersGame1_Page", phone.Run ("tap 7"));
	}

	[Fact]
	public void AMarkerTogglesItsOwnTileOnly ()
	{
		phone.Screen ();
		Assert.Contains ("[3] favorites_on.png", phone.Run ("tap 3"));
		// Tapping the right tile's marker must leave the left marker, [6], off and the earlier
		// marker, [3], on.
		var screen = phone.Run ("tap 8");
		Assert.Contains ("[3] favorites_on.png", screen);
		Assert.Contains ("[6] favorites_off.png", screen);
		Assert.Contains ("[8] favorites_on.png", screen);
		Assert.Contains ("[3] favorites_off.png", phone.Run ("tap 3"));
	}

	[Fact]
	public void TheBarShowsWhileTheCategoryHeaderIsOffTheScreen ()
	{
		Assert.DoesNotContain ("[1] 0", phone.Screen ());
		// Scroll 1 makes row 1 the first row on screen, which moves the image header off.
		Assert.Contains ("[1] 0", phone.Run ("scroll 1"));
		Assert.DoesNotContain ("[1] 0", phone.Run ("scroll 0"));
	}

	[Fact]
	public void ASubCategoryButtonScrollsToItsHeader ()
	{
		phone.Screen ();
		phone.Run ("scroll 1");
		// With the bar shown, the numbers refer to its buttons, so tap 2 brings the Level 2 header
		// to the top.
		var screen = phone.Run ("tap 2");
		Assert.Contains ("Level 2", screen);
		Assert.DoesNotContain ("Level 1", screen);
		Assert.Equal (screen, phone.Run ("tap 4"));
	}
}
