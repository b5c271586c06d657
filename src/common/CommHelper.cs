/*
 * String helpers shared by both screens: they wrap decrypted text in a fixed HTML page, and they
 * recognise and strip the pritaro scheme prefix.
 */
using System;

namespace com.pritaro.common
{
	public static class CommHelper
	{	
		private const string HTML_WRAP = "<html><body style=''><h2>Decrypted mail</h2><br>{0}<body></html>";
		private const string HTML_ERR_WRAP = "<html><body style='color:Red'><h2>Error during decryption</h2> Please, check the password and try again</html>";

		public static string WrapHtml(string html){
			return string.Format(HTML_WRAP, html);
		}
		public static string WrapErrorHtml(string html){
			return string.Format(HTML_ERR_WRAP, html);
		}
		
		public static bool IsCGUrl(string url){
			return url.StartsWith("pritaro://");
		}
		
		public static string GetDataCFromCGUrl(string url){
			// Replace removes every occurrence of the prefix, not only the leading one.
			return url.Replace("pritaro://", string.Empty);
		}

	}
}
