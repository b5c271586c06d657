// The start: does the phone's part on the Android stand-in. It starts the launcher, then hands each action
// read from standard input to the activity on top.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using com.pritaro.android;

new Context().StartActivity(new Intent(null, typeof(GnailWebViewActivity)));
string line;
while (Activity.Stack.Count > 0 && (line = Console.ReadLine()) != null)
{
	var top = Activity.Stack.Last();
	string text = line.Substring(line.IndexOf(' ') + 1);
	switch (line.Split(' ')[0])
	{
		case "tap": top.Views.Values.OfType<WebView>().First().Tap(text); break;
		case "type": top.Views.Values.OfType<EditText>().First().Text = text; break;
		case "click": top.Views.Values.OfType<Button>().First().PerformClick(); break;
		case "menu": top.OnOptionsItemSelected(top.Menu.Items.First(i => i.Title == text)); break;
		case "back": top.OnKeyDown(Keycode.Back, null); break;
		case "open": top.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(text))); break;
	}
}
