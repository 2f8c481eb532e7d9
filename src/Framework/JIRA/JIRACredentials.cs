/*
 * Builds the Basic authorization header from a user name and password by base64-encoding
 * user:pass. For user a with password b, AuthString is YTpi and the header value is Basic YTpi.
 */
using UnityEngine;

namespace LanleVan.Framework.JIRA
{
	// For basic http authentication credentials of JIRA
	public class JIRACredentials
	{
		public JIRACredentials(string user, string pass)
		{
			Username = user;

			var authStr = string.Format("{0}:{1}", user, pass);

			AuthString = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(authStr));
		}

		public string Username { get; private set; }
		public string AuthString { get; private set; }
		public string HeaderValue {
			get {
				return "Basic " + AuthString;
			}
		}

	}
}
