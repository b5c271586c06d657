/*
 * Shared base activity that supplies the common options menu. Settings opens the web-mail screen
 * unless that screen is already showing, about opens the about screen, and exit ends the whole
 * process.
 */
using System;
using Android.OS;
using Android.App;
using Android.Views;
using Java.Lang;
using Android.Graphics;
using Android.Content;

namespace com.pritaro.android
{
	[Activity]
	public class BaseActivity : Activity
	{
		public BaseActivity ()
		{
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			base.OnCreateOptionsMenu (menu);
			MenuInflater.Inflate(Resource.Menu.main, menu);
			return true;			
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			base.OnOptionsItemSelected(item);
			switch(item.ItemId)
			{
			case Resource.Id.menu_settings:
				// Compares runtime type names, so pressing settings on the web-mail screen does
				// not stack a second copy of it.
				if(this.GetType().ToString() != typeof(GnailWebViewActivity).ToString())
				{
					Intent intent = new Intent (this, typeof(GnailWebViewActivity));
					StartActivity (intent);
				}
				break;			
			case Resource.Id.menu_about:
				Intent info = new Intent(this, typeof(AboutActivity));
				StartActivity(info);
				break;
			case Resource.Id.menu_exit:
				System.Environment.Exit(0);
				break;
			default:
				break;
			}
			return true;
		}
	}
}
