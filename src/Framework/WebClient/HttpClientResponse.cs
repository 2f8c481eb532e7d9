/*
 * Parses an HTTP response from an open network stream. The internal constructor reads the whole
 * header at once through HttpStreamReader. The first line is treated as the status line and the
 * rest as key/value headers. Body bytes are then pulled on demand through ReadBody, which first
 * returns any bytes read past the header.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace LanleVan.Framework.WebClient
{
    public class HttpClientResponse : HttpMessageBase
    {
        private HttpStreamReader _reader;

        /// <summary>
        /// Internal, so only code in this assembly, such as SendRequest, creates it, passing a live
        /// stream.
        /// </summary>
        internal HttpClientResponse(NetworkStream stream)
        {
            _reader = new HttpStreamReader(stream);
            Parse();
        }

        public HttpStatus StatusCode { get; private set; }
        public string StatusMessage { get; private set; }

        /// <summary>
        /// Passes straight through to the reader and does not stop at Content-Length, so the caller
        /// tracks how much body remains.
        /// </summary>
        public int ReadBody(byte[] buffer, int offset, int count)
        {
            return _reader.ReadBody(buffer, offset, count);
        }

        private void Parse()
        {
            List<string> lines = _reader.ReadHeader();
            if (lines.Count == 0)
            {
                throw new Exception("Invalid header format!");
            }
            ParseStatusLine(lines[0]);
            ParseHeaders(lines);
        }

        private void ParseStatusLine(string statusLine)
        {
            // The limit of 3 keeps spaces inside the reason phrase: "HTTP/1.1 404 Not Found" gives
            // "HTTP/1.1", "404" and "Not Found". A status line with no reason phrase throws.
            string[] values = statusLine.Split(new char[] { ' ' }, 3);
            if (values.Length != 3)
            {
                throw new Exception("Invalid HTTP status line format! Received: " + statusLine);
            }

            this.ProtocalVersion = values[0];
            // Any integer is cast, so codes not listed in HttpStatus still parse as raw enum
            // values; non-numeric text makes Convert throw.
            this.StatusCode = (HttpStatus)Convert.ToInt32(values[1]);
            this.StatusMessage = values[2];
        }

        private void ParseHeaders(List<string> headerData)
        {
            // Starts at 1 to skip the status line.
            for (int i = 1; i < headerData.Count; ++i)
            {
                string line = headerData[i];
                // Splits at the first colon, so values may contain colons, such as a host with a
                // port.
                int colonPos = line.IndexOf(':');
                if (colonPos == -1)
                {
                    throw new Exception("Invalid HTTP header format!");
                }

                string key = line.Substring(0, colonPos);

                int valuePos = colonPos + 1;
                // Skips only spaces after the colon; tabs and trailing whitespace stay in the
                // value.
                while (valuePos < line.Length && line[valuePos] == ' ')
                {
                    valuePos += 1;
                }
                string value = line.Substring(valuePos, line.Length - valuePos);
                // Keys compare ignoring case, and a repeated header keeps its last value. This
                // also replaces the "0" Content-Length seeded by the base constructor.
                this.Headers[key] = value;
            }
        }
    }
}
