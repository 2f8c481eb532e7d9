/*
 * Implements IJIRASerializer by passing each call straight to JSONSerializationHelper's generic
 * ToJson and Deserialize.
 */
namespace LanleVan.Framework.JIRA
{
	using LanleVan.Framework.IO;

	public class JsonFxSerializer : IJIRASerializer
	{
		public string ToJson<T>(T obj)
		{
			return JSONSerializationHelper.ToJson(obj);
		}

		public T Deserialize<T>(string json) where T : new()
		{
			return JSONSerializationHelper.Deserialize<T>(json);
		}
	}
}
