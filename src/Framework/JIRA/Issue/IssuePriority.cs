
/*
 * Issue priority levels from Blocker to Trivial, plus Unassigned, implicitly numbered from zero.
 */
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
