/*
 * Contract for generic JSON serialization; Deserialize requires a T with a public parameterless
 * constructor.
 */
using JsonFx.Json;

namespace LanleVan.Framework.JIRA
{
    public interface IJIRASerializer
    {
        string ToJson<T>(T obj);
        T Deserialize<T>(string json) where T : new();
    }
}
