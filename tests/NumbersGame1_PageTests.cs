/*
 * Each test opens the first lesson by tapping the one-tile row's tile. It then plays through
 * Phone's tap command and reads the page's numbers, dinos, ScoreText and TimeText directly. Card
 * indices 0 to 15 are offset by two to the screen's tap numbers. Phone fires due timers only when
 * it draws a screen, so the clock tests sleep in real time and then call Screen.
 */
using System.Linq;
using System.Threading;
using SollaRel;
using Xamarin.Forms;
using Xunit;

// On the game's screen [1] is the restart button, [2] to [17] the cards and [18] the close button.
public class NumbersGame1_PageTests
{
	readonly Phone phone = new Phone ();
	readonly NumbersGame1_Page page;

	public NumbersGame1_PageTests ()
	{
		phone.Screen ();
		phone.Run ("tap 2");
		// TopPage is the last modal page, so the cast succeeds only if the tile pushed the game
		// modally.
		page = (NumbersGame1_Page)phone.TopPage;
	}

	/// <summary>
	/// For example, card 0 is sent as "tap 2" and card 15 as "tap 17".
	/// </summary>
	string Tap (int card) => phone.Run ($"tap {card + 2}");

	/// <summary>
	/// First throws if no other card has the same number, so every helper call relies on each dealt
	/// number appearing on a second card.
	/// </summary>
	int Partner (int card) => Enumerable.Range (0, 16).First (other => other != card && page.numbers [other] == page.numbers [card]);

	string Wait ()
	{
		// Sleeping 1.5 seconds lets at least one second pass before the next Screen runs the
		// timers that are due.
		Thread.Sleep (1500);
		return phone.Screen ();
	}

	[Fact]
	public void APairStaysUpScoresAndShowsADino ()
	{
		Tap (0);
		var screen = Tap (Partner (0));
		Assert.Contains ($"[2] {page.numbers [0]}", screen);
		Assert.Contains ($"[{Partner (0) + 2}] {page.numbers [0]}", screen);
		Assert.Equal ("1", page.ScoreText);
		Assert.True (page.dinos [0].IsVisible);
		Assert.False (page.dinos [1].IsVisible);
	}

	[Fact]
	public void AMismatchScoresNothingAndTurnsDownAtTheNextTap ()
	{
		// This takes the lowest-indexed card whose number differs from card 0, so the two taps are
		// sure to mismatch.
		int other = Enumerable.Range (1, 15).First (card => page.numbers [card] != page.numbers [0]);
		Tap (0);
		Assert.Contains ($"[{other + 2}] {page.numbers [other]}", Tap (other));
		Assert.Equal ("0", page.ScoreText);
		// The third card is card 1, or card 2 when the mismatched card is card 1. Its tap must
		// turn both earlier cards back to "?".
		var screen = Tap (Enumerable.Range (1, 15).First (card => card != other));
		Assert.Contains ("[2] ?", screen);
		Assert.Contains ($"[{other + 2}] ?", screen);
	}

	[Fact]
	public void AFaceUpCardIgnoresATap ()
	{
		Tap (0);
		Tap (0);
		Assert.Equal ("0", page.ScoreText);
		Tap (Partner (0));
		Assert.Equal ("1", page.ScoreText);
	}

	[Fact]
	public void TheEighthPairStopsTheClock ()
	{
		// Keeping only the card below its partner yields one card per pair, so the loop plays all
		// eight pairs. ToList fixes the list before any tap.
		foreach (int card in Enumerable.Range (0, 16).Where (card => card < Partner (card)).ToList ()) {
			Tap (card);
			Tap (Partner (card));
		}
		Assert.Equal ("8", page.ScoreText);
		Assert.All (page.dinos, dino => Assert.True (dino.IsVisible));
		// The clock must not move after the last pair, even across a wait.
		var time = page.TimeText;
		Wait ();
		Assert.Equal (time, page.TimeText);
	}

	[Fact]
	public void TheClockCountsSeconds ()
	{
		Assert.Contains ("0:01", Wait ());
	}

	[Fact]
	public void RestartDealsANewGame ()
	{
		var numbers = page.numbers;
		Tap (0);
		Tap (Partner (0));
		Wait ();
		var screen = phone.Run ("tap 1");
		Assert.NotEqual (numbers, page.numbers);
		Assert.Equal ("0", page.ScoreText);
		Assert.Equal ("0:00", page.TimeText);
		// Sixteen lines ending in "] ?" mean every card is face down again.
		Assert.Equal (16, screen.Split ('\n').Count (line => line.EndsWith ("] ?")));
		Assert.All (page.dinos, dino => Assert.False (dino.IsVisible));
	}

	[Fact]
	public void CloseReturnsToTheListAndStopsTheClock ()
	{
		// The close button, [18], leaves the list on top. The page's clock must then stay at zero.
		Assert.StartsWith ("ContentPage", phone.Run ("tap 18"));
		Wait ();
		Assert.Equal ("0:00", page.TimeText);
	}

	[Fact]
	public void TheLoadingOverlayShowsUntilTheCardsAreLaid ()
	{
		// Built without navigation, so the page has never appeared: its overlay, the last child of
		// the AbsoluteLayout, is still showing.
		var loading = new NumbersGame1_Page ();
		var overlay = (Grid)((AbsoluteLayout)loading.Content).Children.Last ();
		Assert.True (overlay.IsVisible && loading.IsGifVisible);
		Assert.Equal ("Please wait…", ((Label)overlay.Children [0]).Text);
		Assert.True (overlay.Children.Last ().IsVisible && overlay.Children.Last ().IsEnabled);
		page.Navigation.PushModalAsync (loading);
		// Pushing the page and drawing makes it the top page, so Phone lays it out and sends
		// Appearing. This hides the overlay and lays sixteen face-down cards.
		var screen = phone.Screen ();
		Assert.False (overlay.IsVisible || loading.IsGifVisible);
		Assert.Equal (16, screen.Split ('\n').Count (line => line.EndsWith ("] ?")));
	}
}
