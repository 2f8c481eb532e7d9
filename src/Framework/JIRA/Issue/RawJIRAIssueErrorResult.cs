/*
 * Shape of an error response: a list of messages plus a field-to-message map that the result
 * classes format.
 */
using System.Collections.Generic;

namespace LanleVan.Framework.JIRA.Issue
{
	public class RawJIRAIssueErrorResult
	{
		public RawJIRAIssueErrorResult ()
		{
		}

		public string[] errorMessages { get; set; }
		public Dictionary<string, string> errors { get; set; }
	}
}
