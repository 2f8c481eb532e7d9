/*
 * Issue categories, implicitly numbered zero to two: Bug, DevBug and Improvement.
 */
using LanleVan.Extensions;

namespace LanleVan.Framework.JIRA.Issue
{
    public enum IssueType
    {
        Bug,
        DevBug,
        Improvement
    }
}
