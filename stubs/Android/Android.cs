// A plain stand-in for the Android platform (the host): only the members that the app, its tests and example/ call.
// It keeps the activity stack and prints a line for each thing that the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Java.Lang
{
	public class Object { }
}

namespace Android.OS
{
	public class Bundle : Dictionary<string, object>
	{
		/// <summary>
		/// A value that is not a string makes this cast throw, while Android's Bundle.GetString
		/// gives null for a value of another type.
		/// </summary>
		public string GetString(string key) => TryGetValue(key, out var value) ? (string)value : null;
	}
}

namespace Android.Graphics
{
	public class Bitmap { }
}

namespace Android.Net
{
	// Lenient, as Android's: System.Uri would reject an encoded authority such as CGM%3A%3A...
	public class Uri
	{
		string text;

		public static Uri Parse(string uriString) => new Uri { text = uriString };

		public string Scheme => text.Split(':')[0];
		public string EncodedAuthority => Regex.Match(text, "^[^:/?#]+://([^/?#]*)").Groups[1].Value;

		public override string ToString() => text;
	}
}

namespace Android.Content.Res
{
	public class AssetManager
	{
		public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
	}
}

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		/// <summary>
		/// The activity itself comes back here, where Android gives the application's single global
		/// context.
		/// </summary>
		public Context ApplicationContext => this;
		public AssetManager Assets { get; } = new AssetManager();

		// Starts the activity that the intent names, or else the app's activity whose filter takes it;
		// an intent that no activity takes goes to the system.
		public void StartActivity(Intent intent)
		{
			var type = intent.Component ?? GetType().Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>()
				.Any(f => f.Actions.Contains(intent.Action) && f.DataScheme == intent.Data?.Scheme));
			if (type == null)
			{
				Activity.HandedToSystem.Add(intent);
				Console.WriteLine("to the system: " + intent);
				return;
			}
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			Activity.Stack.Add(activity);
			Console.WriteLine("open: " + activity.Label);
			activity.OnCreate(null);
			activity.OnCreateOptionsMenu(activity.Menu = new Menu(new List<IMenuItem>()));
		}
	}

	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		public readonly Type Component;
		public readonly string Action;
		public Android.Net.Uri Data;
		public Bundle Extras;

		public Intent(Context packageContext, Type type) => Component = type;
		public Intent(string action, Android.Net.Uri uri = null) => (Action, Data) = (action, uri);

		public void SetData(Android.Net.Uri data) => Data = data;
		public void PutExtra(string name, object value) => (Extras ??= new Bundle())[name] = value;

		public static Intent CreateChooser(Intent target, string title) =>
			new Intent(ActionChooser) { Extras = new Bundle { [ExtraIntent] = target, [ExtraTitle] = title } };

		public override string ToString() => $"{Action} {Data} {string.Join(", ", Extras ?? new Bundle())}".Trim();
	}
}

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Gone = 8 }

	public enum Keycode { Back = 4 }

	public class KeyEvent { }

	public class View : Java.Lang.Object
	{
		public Context Context;
		public ViewStates Visibility;
	}

	public interface IMenu { List<IMenuItem> Items { get; } }

	public interface IMenuItem { int ItemId { get; } string Title { get; } }

	record Menu(List<IMenuItem> Items) : IMenu;

	record MenuItem(int ItemId, string Title) : IMenuItem;

	public record MenuInflater(Activity Activity)
	{
		public void Inflate(int menuRes, IMenu menu)
		{
			foreach (var item in Activity.Inflate("Menu", menuRes, ".xml").Elements())
				menu.Items.Add(new MenuItem(Activity.IdOf(item.Attribute(Activity.Android + "id").Value), item.Attribute(Activity.Android + "title").Value));
		}
	}
}

namespace Android.Widget
{
	public class TextView : View
	{
		public string Text;
	}

	public class EditText : TextView { }

	public class Button : TextView
	{
		public event EventHandler Click;

		public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
	}

	public class ProgressBar : View
	{
		public int Max, Progress;
	}
}

namespace Android.Webkit
{
	public class WebSettings
	{
		public bool JavaScriptEnabled, BuiltInZoomControls;

		/// <summary>
		/// The argument is dropped here, where Android turns zoom support on or off.
		/// </summary>
		public void SetSupportZoom(bool support) { }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
	}

	// The renderer is not rebuilt: a page is its URL, and a script handed in with a javascript: URL is not run.
	public class WebView : View
	{
		readonly List<string> history = new List<string>();
		WebViewClient client;

		public WebSettings Settings { get; } = new WebSettings();
		public int Progress { get; private set; }
		public string Url => history.LastOrDefault();
		/// <summary>
		/// Handlers given to this event are discarded, so a download never reaches the app, unlike
		/// Android's WebView, which raises its download event for handlers that were added.
		/// </summary>
		public event EventHandler Download { add { } remove { } }

		public void SetWebViewClient(WebViewClient client) => this.client = client;

		public void LoadUrl(string url)
		{
			if (url.StartsWith("javascript:"))
				Console.WriteLine($"script injected: {url.Length - "javascript:".Length} chars");
			else
			{
				history.Add(url);
				Load();
			}
		}

		public bool CanGoBack() => history.Count > 1;

		public void GoBack()
		{
			history.RemoveAt(history.Count - 1);
			Load();
		}

		public void LoadData(string data, string mimeType, string encoding) => Console.WriteLine("html: " + data);

		// A tap on a link: the client may take it; with no client, the system opens it, as on a phone.
		public void Tap(string url)
		{
			if (client == null)
				Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
			else if (!client.ShouldOverrideUrlLoading(this, url))
				LoadUrl(url);
		}

		void Load()
		{
			Console.WriteLine("page: " + Url);
			client?.OnPageStarted(this, Url, null);
			Progress = 100;
			client?.OnPageFinished(this, Url);
		}
	}
}

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label, Icon;
		public bool MainLauncher;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) => Actions = actions;

		public string[] Actions, Categories;
		public string DataScheme;
	}

	public class AlertDialog
	{
		string title, message;

		public class Builder
		{
			public Builder(Context context) { }

			public AlertDialog Create() => new AlertDialog();
		}

		public void SetTitle(string title) => this.title = title;
		public void SetMessage(string message) => this.message = message;
		/// <summary>
		/// Neither the button nor its handler is kept here, so the handler never runs, where
		/// Android shows the button and calls the handler when it is pressed.
		/// </summary>
		public void SetButton(string text, EventHandler handler) { }
		public void Show() => Console.WriteLine($"dialog: {title}: {message}");
	}

	public class Activity : Context
	{
		// The host's activity stack, its top last, and the intents that it handed to the system.
		public static readonly List<Activity> Stack = new List<Activity>();
		public static readonly List<Intent> HandedToSystem = new List<Intent>();
		internal static readonly XNamespace Android = "http://schemas.android.com/apk/res/android";

		public readonly Dictionary<int, View> Views = new Dictionary<int, View>();
		public Intent Intent;
		public IMenu Menu;
		public MenuInflater MenuInflater => new MenuInflater(this);
		internal string Label => GetType().GetCustomAttribute<ActivityAttribute>().Label;

		protected internal virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		// The Back key closes the activity, and the one beneath is on top again.
		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			Finish();
			return true;
		}

		public void Finish()
		{
			Stack.Remove(this);
			Console.WriteLine("close: " + Label);
		}

		/// <summary>
		/// The action runs at once on the caller's thread, where Android queues it when the caller
		/// is not the UI thread.
		/// </summary>
		public void RunOnUiThread(Action action) => action();

		public T FindViewById<T>(int id) where T : View => Views.TryGetValue(id, out var view) ? (T)view : null;

		// Makes a view for each element with an id, and shows each text of the layout.
		public void SetContentView(int layoutResID)
		{
			foreach (var element in Inflate("Layout", layoutResID, ".axml").DescendantsAndSelf())
			{
				if (element.Attribute(Android + "text") is XAttribute text)
					Console.WriteLine("text: " + text.Value);
				if (element.Attribute(Android + "id") is XAttribute id)
				{
					var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName));
					view.Context = this;
					Views[IdOf(id.Value)] = view;
				}
			}
		}

		// Reads Resources/KIND/NAME, where NAME is the name of the app's Resource.KIND field with that value.
		internal XElement Inflate(string kind, int resource, string extension)
		{
			string name = Fields(kind).First(f => (int)f.GetValue(null) == resource).Name;
			return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", kind.ToLower(), name + extension)).Root;
		}

		internal int IdOf(string reference) => (int)Fields("Id").First(f => "@+id/" + f.Name == reference).GetValue(null);

		FieldInfo[] Fields(string kind) => GetType().Assembly.GetType(GetType().Namespace + ".Resource+" + kind).GetFields();
	}
}
