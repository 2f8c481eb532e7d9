/*
 * Maps an IssueType to the issue type name sent in requests: DevBug becomes the two-word Dev Bug,
 * and any other value becomes its enum name.
 */
namespace LanleVan.Framework.JIRA.Issue
{
	public static class JIRAIssueHelpers
	{
        public static string GetRequestIssueName(this IssueType type)
        {
            switch (type) {
                case IssueType.DevBug:
                    return "Dev Bug";
                default:
                    return type.ToString();
            }
        }
	}
}
