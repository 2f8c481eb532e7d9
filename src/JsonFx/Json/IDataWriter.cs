using System;
using System.Text;
using System.IO;

namespace JsonFx.Json
{
	/// <summary>
	/// Defines the interface for Format-specific data writers.
	/// </summary>
	public interface IDataWriter
	{
		/// <summary>
		/// Gets the Encoding that should be used for text data.
		/// </summary>
		Encoding ContentEncoding
		{
			get;
		}

		/// <summary>
		/// Gets the MIME Content-Type the writer generates.
		/// </summary>
		string ContentType
		{
			get;
		}

		/// <summary>
		/// Gets the file extension to use if saving to disk.
		/// </summary>
		string FileExtension
		{
			get;
		}

		/// <summary>
		/// Serializes the object to the output.
		/// </summary>
		void Serialize(TextWriter output, object data);
	}
}
