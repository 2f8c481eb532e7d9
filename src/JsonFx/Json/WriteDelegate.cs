namespace JsonFx.Json
{
	/// <summary>
	/// Represents the spec delegate for type-specific serialization (can be anonymous).
	/// </summary>
	public delegate void WriteDelegate<T>(JsonWriter writer, T value);
}
