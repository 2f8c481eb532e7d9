/*
 * Builds REST endpoint URLs by appending a route to one fixed root. The bug id is inserted as
 * given, with no escaping, so CreateAttachmentUrl for STORM-257 yields the root followed by
 * /rest/api/2/issue/STORM-257/attachments.
 */
namespace LanleVan.Framework.JIRA
{
	public static class JIRAUrl
	{
		const string JIRA_ROOT = "https://jira.tracker.example";

		/// <summary>
		/// Recomputed on each read; GetIssueUrl and CreateAttachmentUrl extend this same route.
		/// </summary>
		public static string CreateIssue
		{
			get {
				const string route = "/rest/api/2/issue";

				return GetJIRAUrl(route);
			}
		}

		/// <summary>
		/// Gets the issue url.
		/// </summary>
		/// <returns>The issue url.</returns>
		/// <param name="bugId">Bug identifier e.g. STORM-257</param>
		public static string GetIssueUrl(string bugId)
		{
			string route = string.Format("/rest/api/2/issue/{0}", bugId); 
			
			return GetJIRAUrl(route);
		}
		
		public static string CreateAttachmentUrl(string bugId)
		{
			string route = string.Format("/rest/api/2/issue/{0}/attachments", bugId); 

			return GetJIRAUrl(route);
		}

		static string GetJIRAUrl(string route)
		{
			return string.Format("{0}{1}", JIRA_ROOT, route);
		}


	}
}
