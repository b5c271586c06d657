/*
 * Decrypts an encrypted mail and shows it in a web view. The ciphertext comes from the authority
 * of a pritaro link that launched the activity, or from the mail_content extra set by the web-mail
 * screen. On a button press it is URL-decoded, decrypted with the typed password and shown as
 * wrapped HTML.
 */
using System;
using System.IO;

using Android.App;
using Android.OS;
using Android.Webkit;
using Android.Content;
using Android.Widget;
using Android.Views;
using CI = com.pritaro;


namespace com.pritaro.android
{
	[Activity (Label = "Crypto GMail - Decrypt mail", Icon = "@drawable/icon")]			
	[IntentFilter (new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "pritaro")]
	public class mainactivity : BaseActivity
	{
		public mainactivity ()
		{
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			SetContentView (Resource.Layout.Main);
			Button b = FindViewById<Button> (Resource.Id.button1);
			EditText p = FindViewById<EditText> (Resource.Id.password);
			WebView wv = FindViewById<WebView> (Resource.Id.webView2);

			wv.Settings.BuiltInZoomControls = true;
			wv.Settings.SetSupportZoom (true);
			wv.SetWebViewClient (new MonkeyWebViewClient ());

			b.Click += (object sender, EventArgs e) => {
				try{
					string cnt;
					// Link data takes priority over the extra; the extras bundle is read only when
					// the link has no authority.
					if(this.Intent.Data!=null &&  !string.IsNullOrWhiteSpace(this.Intent.Data.EncodedAuthority))
					   cnt = this.Intent.Data.EncodedAuthority;
					else
						cnt = this.Intent.Extras.GetString("mail_content");
					
					if(!string.IsNullOrWhiteSpace(cnt)){
						CI.common.Decriptor d = new CI.common.Decriptor(p.Text);
						cnt = System.Web.HttpUtility.UrlDecode(cnt);
						string result  = d.Decript(cnt);
						wv.LoadData(CI.common.CommHelper.WrapHtml(result), "text/html; charset=UTF-8", null);
					}
					else {		
						// When there is nothing to decrypt, the button sends the user back to the
						// web-mail screen.
						StartActivity(new Intent(this, typeof(GnailWebViewActivity)));
					}
				}
				catch(Exception ex){
					// Any exception, including one from a wrong password, ends up here and is
					// shown both as a dialog and as the error page.
					System.Console.WriteLine(ex.ToString());
					AlertDialog.Builder builder = new AlertDialog.Builder(this);
					AlertDialog alert = builder.Create();
					alert.SetTitle("Invalid password");
					alert.SetMessage("Please enter a correct password. Note that the field is case-sensitive.");
					alert.SetButton("OK", (s, ev) => {  });
					alert.Show();
					
					wv.LoadData(CI.common.CommHelper.WrapErrorHtml(ex.ToString()), "text/html; charset=UTF-8", null);
				}
			};
		}

		class MonkeyWebViewClient : WebViewClient
		{
			public override bool ShouldOverrideUrlLoading (WebView view, string url)
			{
				// Returning false lets links in the decrypted page load inside this view.
				return false;
			}
		}
	}
}
