using SollaRel;
using Xamarin.Forms;
using Xunit;

// Every test starts its own phone, and Xamarin.Forms holds the phone's services in static fields.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class AppTests
{
	[Fact]
	public void AppStartsWithTheCatalogue ()
	{
		var phone = new Phone ();
		var screen = phone.Screen ();
		Assert.StartsWith ("ContentPage", screen);
		Assert.Contains ("Numbers", screen);
		Assert.Contains ("Find the pair", screen);
		Assert.Equal (12, ((MyListView)((ContentPage)phone.App.MainPage).Content).ListItems.Count);
	}
}
