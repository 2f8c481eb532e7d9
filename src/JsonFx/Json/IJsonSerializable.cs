namespace JsonFx.Json
{
	/// <summary>
	/// Override the default serialization behavior
	/// </summary>
	public interface IJsonSerializable
	{
		/// <summary>
		/// Custom JSON deserialization
		/// </summary>
		void ReadJson(JsonReader reader);

		/// <summary>
		/// Custom JSON serialization
		/// </summary>
		void WriteJson(JsonWriter writer);
	}
}
