/*
 * Hosts the launcher screen, a web view that loads the mobile mail site with JavaScript enabled
 * and injects a script read from the app assets once each page has fully loaded. Its nested client
 * sends links with the pritaro scheme to the decrypt activity, passing the rest of the link as an
 * extra, and keeps other links inside the view. A progress bar shows while pages load and is
 * hidden either when loading completes or after a two-second timeout.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Webkit;
using Android.Views;
using Android.Graphics;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.IO;
using Java.Lang;
using com.pritaro.common;

namespace com.pritaro.android
{
	[Activity (Label = "Crypto GMail", MainLauncher=true, Icon = "@drawable/icon")]
	public class GnailWebViewActivity : BaseActivity
	{
		protected string jsContent;
		public class GnailWebViewClient : WebViewClient
		{
			Android.Webkit.WebView webView;
			Activity context;
			ProgressBar progress;
			string jsContent;
			CancellationTokenSource source;

			public GnailWebViewClient(Android.App.Activity context,Android.Webkit.WebView webView, string jsContent)
			{
				this.webView = webView;
				this.context = context;
				progress = this.context.FindViewById<ProgressBar>(Resource.Id.progressBarMain);
				this.jsContent = jsContent;

			}

			/// <summary>
			/// Both branches return true, so the web view never navigates on its own; links without
			/// the pritaro scheme are loaded explicitly into the same view.
			/// </summary>
			public override bool	ShouldOverrideUrlLoading (WebView view, string url)
			{

				if (CommHelper.IsCGUrl(url))
				{
					context.RunOnUiThread(()=>{
						Intent intent = new Intent (context, typeof(mainactivity));
						intent.PutExtra("mail_content" ,CommHelper.GetDataCFromCGUrl(url));	
						context.StartActivity (intent);
					});
					return true;
				}
				else
				{
					webView.LoadUrl(url);
					return true;
				}
			}

			public override void OnPageStarted (Android.Webkit.WebView view, string url, Bitmap favicon)
			{
				progress.Visibility = ViewStates.Visible;
				base.OnPageStarted (view, url, favicon);
			}

			public override void OnPageFinished (Android.Webkit.WebView view, string url)
			{
				// OnPageFinished can fire before loading is complete. Only at progress 100 is the
				// script injected and any pending hide timer cancelled.
				if (webView.Progress == 100)
				{
					if (source != null)
					{
						source.Cancel();
					}
					source = null;
					progress.Visibility = ViewStates.Gone;
					webView.LoadUrl("javascript:" + jsContent );
				}
				else
				{
					// Cancel the previous token source
					if (source != null)
					{
						source.Cancel();
					}

					// Create new token source
					source = new System.Threading.CancellationTokenSource();
					progress.Visibility = ViewStates.Visible;
					// The hide is tied to this token, so a later OnPageFinished that cancels it
					// stops the bar from disappearing early. If no later call comes, the bar hides
					// after 2000 ms.
					Task.Delay(2000).ContinueWith(t =>
						{
							context.RunOnUiThread(() =>
								{
									progress.Visibility = ViewStates.Gone;
								});
						}, source.Token);
				}

				base.OnPageFinished (view, url);
			}
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// The script is read before the client is built because the client keeps the string it
			// is given when it is constructed.
			using(StreamReader reader = new StreamReader(ApplicationContext.Assets.Open("mobile.user.js")))
			{
				jsContent = reader.ReadToEnd();
			}


			SetContentView (Resource.Layout.WebViewLayout);
			ProgressBar progress = FindViewById<ProgressBar> (Resource.Id.progressBarMain);
            Android.Webkit.WebView webView = FindViewById<Android.Webkit.WebView> (Resource.Id.webView1);

			webView.Settings.JavaScriptEnabled = true;
			webView.SetWebViewClient (new GnailWebViewClient (this, webView, jsContent));
			webView.LoadUrl ("http://m.gmail.com");

			webView.Download += (o,e) => {
			};
			progress.Max=100;
			progress.Progress=100;

		}
		public override  bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			WebView webView = FindViewById<WebView>(Resource.Id.webView1);
			//Handle back button presses (otherwise app will close on first press)
			if(keyCode == Keycode.Back && webView.CanGoBack()){
				webView.GoBack();
				return true;
			}
			return base.OnKeyDown(keyCode, e);
		}
	}
}
