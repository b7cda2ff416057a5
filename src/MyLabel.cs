/*
 * A Label subclass with no members of its own.
 */
using Xamarin.Forms;

namespace SollaRel
{
	public class MyLabel : Label
	{
	}
}
