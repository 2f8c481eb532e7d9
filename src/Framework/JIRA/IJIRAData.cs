/*
 * Contract for data that renders itself as a JSON string.
 */
namespace LanleVan.Framework.JIRA
{
    public interface IJIRAData
    {
        string AsJson();
    }
}
