/*
 * Shows a static about screen by inflating the about layout, with no other behavior.
 */
using Android.App;
using Android.OS;
using Android.Widget;

namespace com.pritaro.android
{
	[Activity(Label = "Crypto GMail - About")]	
	public class AboutActivity : Activity
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate(bundle);
			this.SetContentView(Resource.Layout.about);
		}
	}
}
