// Stand-in for the phone that runs SollaRel (no Xamarin.Forms platform runs here). It does the
// platform's part and no more: it sets Device.PlatformServices and the system resources, starts the
// real App, lays its top page out at a phone's landscape size and reads commands from standard
// input: `screen`, `tap N` (the element numbered [N]) and `scroll N` (row N of the list first on
// the screen). After each it prints the screen: the top page's class, then each visible label's
// text and each image's file name, in tree order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SollaRel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

public class Phone : IPlatformServices, ISystemResourcesProvider
{
	public const double ScreenWidth = 640, ScreenHeight = 360;

	readonly Queue<Action> mainThread = new Queue<Action> ();
	readonly List<(TimeSpan due, TimeSpan interval, Func<bool> callback)> timers = new List<(TimeSpan, TimeSpan, Func<bool>)> ();
	readonly Stopwatch clock = Stopwatch.StartNew ();
	readonly Dictionary<ListView, int> firstRows = new Dictionary<ListView, int> ();
	readonly Dictionary<ListView, List<Cell>> rowsOnScreen = new Dictionary<ListView, List<Cell>> ();
	readonly List<(View view, TapGestureRecognizer tap)> taps = new List<(View, TapGestureRecognizer)> ();
	Page shownPage;
	ListView shownList;

	public App App { get; }

	public Phone ()
	{
		Device.PlatformServices = this;
		DependencyService.RegisterSingleton<ISystemResourcesProvider> (this);
		App = new App ();
		App.SendStart ();
	}

	static void Main ()
	{
		var phone = new Phone ();
		Console.WriteLine (phone.Screen ());
		string command;
		while ((command = Console.ReadLine ()) != null)
			Console.WriteLine (phone.Run (command));
	}

	public Page TopPage => App.MainPage.Navigation.ModalStack.LastOrDefault () ?? App.MainPage;

	/// <summary>
	/// Carries out one command and gives the screen after it.
	/// </summary>
	public string Run (string command)
	{
		var words = command.Split (' ');
		if (words [0] == "tap") {
			var (view, tap) = taps [int.Parse (words [1]) - 1];
			tap.SendTapped (view);
		} else if (words [0] == "scroll" && shownList != null)
			firstRows [shownList] = int.Parse (words [1]);
		else if (words [0] != "screen")
			return "commands: screen, tap N, scroll N";
		return Screen ();
	}

	/// <summary>
	/// Runs what waits for the main thread, shows the top page and gives what it draws.
	/// </summary>
	public string Screen ()
	{
		while (mainThread.Count > 0)
			mainThread.Dequeue () ();
		for (int i = 0; i < timers.Count; i++) {
			while (timers [i].due <= clock.Elapsed) {
				if (!timers [i].callback ()) {
					timers.RemoveAt (i--);
					break;
				}
				timers [i] = (timers [i].due + timers [i].interval, timers [i].interval, timers [i].callback);
			}
		}
		if (TopPage != shownPage) {
			shownPage = TopPage;
			shownPage.Layout (new Rectangle (0, 0, ScreenWidth, ScreenHeight));
			shownPage.SendAppearing ();
		}
		// The first pass sends the list's cells appearing and disappearing, which may change
		// what the second pass draws.
		Draw (shownPage, new List<string> ());
		var lines = new List<string> { shownPage.GetType ().Name };
		taps.Clear ();
		shownList = null;
		Draw (shownPage, lines);
		return string.Join (Environment.NewLine, lines);
	}

	void Draw (Element element, List<string> lines)
	{
		if (element is VisualElement visual && !visual.IsVisible)
			return;
		string line = element is Label label ? label.Text : (element as Image)?.Source is FileImageSource file ? file.File : null;
		var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer> ().FirstOrDefault ();
		if (tap != null && ((View)element).IsEnabled) {
			taps.Add (((View)element, tap));
			line = $"[{taps.Count}] {line ?? element.ClassId ?? element.GetType ().Name}";
		}
		if (!string.IsNullOrEmpty (line))
			lines.Add (line);
		if (element is ListView list) {
			shownList = list;
			foreach (var cell in ShowRows (list))
				Draw (((ViewCell)cell).View, lines);
			return;
		}
		foreach (var child in ((IElementController)element).LogicalChildren)
			Draw (child, lines);
	}

	/// <summary>
	/// As a renderer would: the rows from the list's first row on the screen that fit in it, with
	/// the cells that come onto and leave the screen sent appearing and disappearing.
	/// </summary>
	List<Cell> ShowRows (ListView list)
	{
		if (!list.IsPlatformEnabled) {
			list.ScrollToRequested += (sender, e) => firstRows [list] = list.TemplatedItems.GetGlobalIndexOfItem (((ITemplatedItemsListScrollToRequestedEventArgs)e).Item);
			firstRows [list] = 0;
			rowsOnScreen [list] = new List<Cell> ();
			list.IsPlatformEnabled = true;
		}
		var rows = new List<Cell> ();
		double height = 0;
		for (int row = firstRows [list]; row < list.TemplatedItems.Count && height < ScreenHeight; row++) {
			rows.Add (list.TemplatedItems [row]);
			height += ((ViewCell)rows.Last ()).View.HeightRequest;
		}
		foreach (var cell in rowsOnScreen [list].Except (rows))
			list.SendCellDisappearing (cell);
		foreach (var cell in rows.Except (rowsOnScreen [list]))
			list.SendCellAppearing (cell);
		rowsOnScreen [list] = rows;
		return rows;
	}

	public bool IsInvokeRequired => false;

	public void BeginInvokeOnMainThread (Action action) => mainThread.Enqueue (action);

	public void StartTimer (TimeSpan interval, Func<bool> callback) => timers.Add ((clock.Elapsed + interval, interval, callback));

	public double GetNamedSize (NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Default ? 14 : 10 + 2 * (int)size;

	public Ticker CreateTicker () => null;

	public Assembly[] GetAssemblies () => AppDomain.CurrentDomain.GetAssemblies ();

	public string GetHash (string input) => input.GetHashCode ().ToString ();

	public string GetMD5Hash (string input) => GetHash (input);

	public Color GetNamedColor (string name) => Color.Default;

	public OSAppTheme RequestedTheme => OSAppTheme.Light;

	public Task<Stream> GetStreamAsync (Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream> (null);

	public IIsolatedStorageFile GetUserStoreForApplication () => null;

	public void OpenUriAction (Uri uri)
	{
	}

	public string RuntimePlatform => Device.Android;

	public void QuitApplication ()
	{
	}

	public SizeRequest GetNativeSize (VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest ();

	public IResourceDictionary GetSystemResources () => new ResourceDictionary ();
}
