// Written by hand, as aapt numbers the resources in Resources/ (the C# build here has no aapt step).
namespace com.pritaro.android
{
	public partial class Resource
	{
		public partial class Id
		{
			public const int password = 0x7f050000;
			public const int button1 = 0x7f050001;
			public const int webView2 = 0x7f050002;
			public const int progressBarMain = 0x7f050003;
			public const int webView1 = 0x7f050004;
			public const int menu_settings = 0x7f050005;
			public const int menu_about = 0x7f050006;
			public const int menu_exit = 0x7f050007;
		}

		public partial class Layout
		{
			public const int about = 0x7f030000;
			public const int Main = 0x7f030001;
			public const int WebViewLayout = 0x7f030002;
		}

		public partial class Menu
		{
			public const int main = 0x7f040000;
		}
	}
}
