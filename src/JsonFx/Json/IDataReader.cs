using System;
using System.IO;

namespace JsonFx.Json
{
	/// <summary>
	/// Defines the interface for Format-specific data readers.
	/// </summary>
	public interface IDataReader
	{
		/// <summary>
		/// Gets the MIME Content-Type the reader handles.
		/// </summary>
		string ContentType
		{
			get;
		}

		/// <summary>
		/// Deserializes the object from the input.
		/// </summary>
		object Deserialize(TextReader input, Type data);
	}
}
