/*
 * Writes HTTP message text onto a network stream. A header consists of one start line (request or
 * status), any number of key/value lines, and a closing blank line written by WriteHeaderEnd; body
 * bytes follow that. Every line ends in CRLF, and text is ASCII-encoded, so non-ASCII characters
 * become '?'. Nothing is buffered here: each call writes straight to the stream, so the caller
 * must make the calls in that order.
 */
using System;
using System.Text;
using System.Net.Sockets;

namespace LanleVan.Framework.WebClient
{
    public class HttpStreamWriter
    {
        /// <summary>
        /// Shared line terminator, CR then LF.
        /// </summary>
        private static byte[] CRLF = new byte[] { 13, 10 };
        /// <summary>
        /// Written between a header key and its value, giving "Key: value".
        /// </summary>
        private static byte[] KVPSeperator = new byte[] { (byte)':', (byte)' ' };        
        private const byte SpaceCharacter = (byte)' ';

        private NetworkStream _stream;

        public HttpStreamWriter(NetworkStream stream)
        {
            if (stream == null)
            {
                throw new NullReferenceException("NetworkStream must not be an null reference!");
            }

            _stream = stream;
        }

        /// <summary>
        /// Produces e.g. "GET /path HTTP/1.1\r\n"; all three parts are required.
        /// </summary>
        public void WriteHeaderRequestLine(string method, string url, string protocal)
        {
            if (string.IsNullOrEmpty(method))
            {
                throw new Exception("The method must be defined when writing the HTTP header request line!");
            }
            else if (string.IsNullOrEmpty(url))
            {
                throw new Exception("The protocal must be defined when writing the HTTP header request line!");
            }
            else if (string.IsNullOrEmpty(protocal))
            {
                throw new Exception("The protocal must be defined when writing the HTTP header request line!");
            }

            byte[] methodData = Encoding.ASCII.GetBytes(method);
            byte[] urlData = Encoding.ASCII.GetBytes(url);
            byte[] protocalData = Encoding.ASCII.GetBytes(protocal);
            
            _stream.Write(methodData, 0, methodData.Length);
            _stream.WriteByte(SpaceCharacter);
            _stream.Write(urlData, 0, urlData.Length);
            _stream.WriteByte(SpaceCharacter);
            _stream.Write(protocalData, 0, protocalData.Length);
            _stream.Write(CRLF, 0, CRLF.Length);
        }

        /// <summary>
        /// Status-line counterpart of the request line, e.g. "HTTP/1.1 404 Not Found\r\n"; only the
        /// protocol is checked.
        /// </summary>
        public void WriteHeaderStatusLine(string protocal, int statusNumber, string statusMessage)
        {
            if (string.IsNullOrEmpty(protocal))
            {
                throw new Exception("The protocal must be defined when writing the HTTP header status line!");
            }

            byte[] protocalData = Encoding.ASCII.GetBytes(protocal);
            // The number is written as decimal text.
            byte[] statusNumberData = Encoding.ASCII.GetBytes(Convert.ToString(statusNumber));
            // A null statusMessage makes GetBytes throw.
            byte[] statusMessageData = Encoding.ASCII.GetBytes(statusMessage);

            _stream.Write(protocalData, 0, protocalData.Length);
            _stream.WriteByte(SpaceCharacter);
            _stream.Write(statusNumberData, 0, statusNumberData.Length);
            _stream.WriteByte(SpaceCharacter);
            _stream.Write(statusMessageData, 0, statusMessageData.Length);
            _stream.Write(CRLF, 0, CRLF.Length);
        }

        /// <summary>
        /// Writes one "Key: value" line; an empty value still writes the separator, giving "Key:
        /// \r\n".
        /// </summary>
        public void WriteHeaderKeyValuePair(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new Exception("The key must be defined when writing an HTTP header key value pair!");
            }

            byte[] keyData = Encoding.ASCII.GetBytes(key);
            // A null value makes GetBytes throw, unlike an empty one.
            byte[] valueData = Encoding.ASCII.GetBytes(value);

            _stream.Write(keyData, 0, keyData.Length);
            _stream.Write(KVPSeperator, 0, KVPSeperator.Length);
            if (valueData.Length > 0)
            {
                _stream.Write(valueData, 0, valueData.Length);
            }
            _stream.Write(CRLF, 0, CRLF.Length);
        }

        /// <summary>
        /// The blank line that ends the header; it goes after the last key/value pair and before
        /// any body.
        /// </summary>
        public void WriteHeaderEnd()
        {
            _stream.Write(CRLF, 0, CRLF.Length);
        }

        /// <summary>
        /// Writes the bytes as given; no length header is added here.
        /// </summary>
        public void WriteBody(byte[] data, int offset, int count)
        {
            if (data == null)
            {
                throw new NullReferenceException("Cannot write an null body!");
            }
            _stream.Write(data, offset, count);
        }

        public void WriteBody(byte[] data)
        {
            // A null data throws NullReferenceException on data.Length before the inner check
            // runs.
            WriteBody(data, 0, data.Length);
        }
    }
}
