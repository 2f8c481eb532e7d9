namespace JsonFx.Json
{
	/// <summary>
	/// Defines the interface for the Data Writer Provider service.
	/// </summary>
	public interface IDataWriterProvider
	{
		/// <summary>
		/// Gets the DefaultDataWriter, which defines the output format when none is specified.
		/// </summary>
		IDataWriter DefaultDataWriter
		{
			get;
		}

		/// <summary>
		/// Finds the most appropriate IDataWriter based on extension.
		/// </summary>
		IDataWriter Find(string extension);

		/// <summary>
		/// Finds the most appropriate IDataWriter
		/// </summary>
		IDataWriter Find(string acceptHeader, string contentTypeHeader);
	}
}
