namespace JsonFx.Json
{
	/// <summary>
	/// Defines the interface for the Data Reader Provider service.
	/// </summary>
	public interface IDataReaderProvider
	{
		/// <summary>
		/// Finds the most appropriate IDataReader
		/// </summary>
		IDataReader Find(string contentTypeHeader);
	}
}
