/*
 * Opens a web address through the system app chooser. It adds the http scheme when the text does
 * not already start with http, so a bare host name still parses as a web link.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;

namespace com.pritaro.android
{
	public static class UiHelper
	{
		public static void ShareToBrowser(Activity activity, string url)
		{
			if (!url.StartsWith ("http"))
				url = "http://" + url;
			Android.Net.Uri uri = Android.Net.Uri.Parse(url);
			Intent intent = new Intent (Intent.ActionView);
			intent.SetData (uri);
			Intent chooser = Intent.CreateChooser (intent, "Open with");
			activity.StartActivity (chooser);
		}
	}
}
