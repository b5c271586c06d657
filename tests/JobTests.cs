/*
 * Tests drive the app through its Android classes and check what it shows. The constructor clears
 * the static activity stack and the list of intents handed to the system, sends console output to
 * a buffer, and starts the mail screen. Helpers act on the single view of a given type on the top
 * activity. Tests then assert on URLs, on the stack and on the captured text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using com.pritaro.android;
using com.pritaro.common;
using Xunit;

// One class, so that its tests run one at a time on the stand-in's shared activity stack.
public class JobTests
{
	// "hello" encrypted with the password "secret"; cut short, it can't be decrypted.
	const string Link = "pritaro://CGM%3A%3AMcHkNc1%3D", CutShort = "pritaro://CGM%3A%3AMcHkNc1";
	/// <summary>
	/// Every app write to Console lands here, so tests search it for lines such as "html: ",
	/// "dialog: " and "script injected".
	/// </summary>
	readonly StringWriter screen = new StringWriter();

	public JobTests()
	{
		// Both lists are static, so without clearing them the counts and Single calls below would
		// see activities and intents left by earlier tests.
		Activity.Stack.Clear();
		Activity.HandedToSystem.Clear();
		Console.SetOut(screen);
		new Context().StartActivity(new Intent(null, typeof(GnailWebViewActivity)));
	}

	static Activity Top => Activity.Stack.Last();

	/// <summary>
	/// Single throws on zero or several matching views, so a test also fails when the top screen is
	/// not the expected one.
	/// </summary>
	static T View<T>() where T : View => Top.Views.Values.OfType<T>().Single();

	static void Menu(string title) => Top.OnOptionsItemSelected(Top.Menu.Items.Single(i => i.Title == title));

	static void Decrypt()
	{
		// The password is typed before the click so that the click acts on it.
		View<EditText>().Text = "secret";
		View<Button>().PerformClick();
	}

	[Fact]
	public void MailScreen_LoadsTheMailPageAndInjectsTheUserScript()
	{
		var web = View<WebView>();
		Assert.True(web.Settings.JavaScriptEnabled);
		Assert.Equal("http://m.gmail.com", web.Url);
		Assert.Equal(ViewStates.Gone, View<ProgressBar>().Visibility);
		var script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "mobile.user.js"));
		Assert.Contains($"script injected: {script.Length} chars", screen.ToString());
	}

	[Fact]
	public void MailLinks_OpenTheDecryptScreenOrLoadInTheWebView()
	{
		var web = View<WebView>();
		web.Tap("http://example.com/");
		Assert.Equal("http://example.com/", web.Url);
		// Two injections, one for the start page and one for example.com, show the script is
		// injected on each page load.
		Assert.Equal(2, Regex.Matches(screen.ToString(), "script injected").Count);

		web.Tap(Link);
		Assert.IsType<mainactivity>(Top);
		// Only the part after the scheme reaches the decrypt screen, as the extra "mail_content".
		Assert.Equal("CGM%3A%3AMcHkNc1%3D", Top.Intent.Extras.GetString("mail_content"));
	}

	[Fact]
	public void DecryptScreen_ShowsTheMessage_OrForTextCutShortTheDialog_OrWithNoContentTheMailScreen()
	{
		var mail = View<WebView>();
		mail.Tap(Link);
		Decrypt();
		Assert.Contains("html: " + CommHelper.WrapHtml("hello"), screen.ToString());

		// Finishing the decrypt screen leaves the mail screen on top again, so the next tap goes
		// to it.
		Top.Finish();
		mail.Tap(CutShort);
		Decrypt();
		Assert.Contains("dialog: Invalid password", screen.ToString());
		Assert.Contains("html: " + CommHelper.WrapErrorHtml(""), screen.ToString());

		Top.Finish();
		mail.Tap("pritaro://");
		Decrypt();
		Assert.IsType<GnailWebViewActivity>(Top);
		// The stack holds the first mail screen, the decrypt screen and a new mail screen started
		// over it when there is no content.
		Assert.Equal(3, Activity.Stack.Count);
	}

	[Fact]
	public void LinkFromAnotherApp_OpensTheDecryptScreenOnItsData()
	{
		Top.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(Link)));
		Assert.IsType<mainactivity>(Top);
		Decrypt();
		Assert.Contains("html: " + CommHelper.WrapHtml("hello"), screen.ToString());
	}

	[Fact]
	public void OptionsMenu_OpensTheMailScreenAndAbout()
	{
		Menu("Settings");
		// On the mail screen, Settings starts no new activity.
		Assert.Single(Activity.Stack);

		View<WebView>().Tap(Link);
		Menu("Settings");
		Assert.IsType<GnailWebViewActivity>(Top);
		Menu("About");
		Assert.IsType<AboutActivity>(Top);
		Assert.Contains("text: Reads your web mail", screen.ToString());
	}

	[Fact]
	public void BackKey_GoesBackInTheWebViewThenClosesTheMailScreen()
	{
		var mail = Top;
		var web = View<WebView>();
		web.Tap("http://example.com/");
		mail.OnKeyDown(Keycode.Back, null);
		Assert.Equal("http://m.gmail.com", web.Url);
		// With no history left, Back closes the mail screen and empties the stack.
		mail.OnKeyDown(Keycode.Back, null);
		Assert.Empty(Activity.Stack);
	}

	[Fact]
	public void DecryptedMessageLinks_OpenInTheDecryptScreensWebView()
	{
		View<WebView>().Tap(Link);
		var web = View<WebView>();
		web.Tap("http://example.com/");
		Assert.Equal("http://example.com/", web.Url);
		Assert.Empty(Activity.HandedToSystem);
	}

	[Theory]
	[InlineData("example.com", "http://example.com")]
	[InlineData("https://example.com", "https://example.com")]
	public void ShareToBrowser_HandsTheSystemAnOpenWithChooser(string url, string opened)
	{
		UiHelper.ShareToBrowser(Top, url);
		var chooser = Activity.HandedToSystem.Single();
		Assert.Equal(Intent.ActionChooser, chooser.Action);
		Assert.Equal("Open with", chooser.Extras.GetString(Intent.ExtraTitle));
		var view = (Intent)chooser.Extras[Intent.ExtraIntent];
		Assert.Equal(Intent.ActionView, view.Action);
		Assert.Equal(opened, view.Data.ToString());
	}

	// Two-byte and three-byte UTF-8, both paddings, and characters outside the alphabet that Decript drops.
	[Theory]
	[InlineData("CGM::Dva2n7ARLQ8bj5==", "Grüße€")]
	[InlineData("CGM::McHk\r\n Nc1=", "hello")]
	public void Decriptor_ReadsThePasswordsAlphabet(string block, string text)
	{
		Assert.Equal(text, new Decriptor("secret").Decript(block));
	}
}
