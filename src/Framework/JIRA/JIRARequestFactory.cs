/*
 * Creates typed requests that pair a URL with the result class that will interpret the response:
 * issue creation with the issue data, a whole-issue fetch for listing attachments, and a direct
 * attachment URL for download.
 */
using LanleVan.Framework.JIRA.Issue;

namespace LanleVan.Framework.JIRA
{
	public static class JIRARequestFactory
	{
		public static JIRARequest<JIRAIssueResult> IssueRequest(JIRAIssueData data, JIRACredentials creds)
		{
			return new JIRARequest<JIRAIssueResult> (JIRAUrl.CreateIssue, data, creds);
		}
		
		public static JIRARequest<JIRAListAttachmentsResult> ListAttachmentsRequest(string bugId, JIRACredentials creds) {
			return new JIRARequest<JIRAListAttachmentsResult> (JIRAUrl.GetIssueUrl(bugId), creds);
		}
		
		public static JIRARequest<JIRAGetAttachmentResult> GetAttachmentsRequest(string attachmentUrl, JIRACredentials creds) {
			// The attachment URL is used exactly as given, with no root prepended.
			return new JIRARequest<JIRAGetAttachmentResult> (attachmentUrl, creds);
		}
	}
}
