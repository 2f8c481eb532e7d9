using LanleVan.Framework.JIRA.User;

namespace LanleVan.Framework.JIRA.Issue
{
    public enum IssuePriority
    {
        Blocker,
        Critical,
        Major,
        Minor,
        Trivial,
        Unassigned
    }
}
