/*
 * Shape of a successful issue-creation response: JIRAIssueResult tests id, uses key as the bug id,
 * and derives the browse URL from self.
 */
using UnityEngine;

namespace LanleVan.Framework.JIRA.Issue
{
	public class RawJIRAIssueResult
	{
		public RawJIRAIssueResult ()
		{
		}

		public string id { get; set; }
		public string key { get; set; }
		public string self { get; set; }

		public override string ToString()
		{
			return string.Format("[RawJIRAIssueResult: id={0}, key={1}, self={2}]", id, key, self);
		}
	}
}
