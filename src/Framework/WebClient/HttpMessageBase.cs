/*
 * Shared state for HTTP requests and responses: a protocol version and a case-insensitive header
 * table, with typed access to Content-Length and Content-Type.
 */
using System;

namespace LanleVan.Framework.WebClient
{
    public class HttpMessageBase
    {
        public const string DefaultProtocolVersion = "HTTP/1.1";

        public HttpMessageBase()
        {
            this.Headers = new HttpHeaders();
            // Seeds a "0" Content-Length header, so every message starts with one.
            this.ContentLength = 0;
        }

        // headers
        public string ProtocalVersion { get; protected set; }
        public HttpHeaders Headers { get; private set; }

        public int ContentLength
        {
            // Convert.ToInt32 parses the header text; if the header has been removed, the
            // dictionary indexer throws KeyNotFoundException.
            get { return Convert.ToInt32(this.Headers["Content-Length"]); }
            set { this.Headers["Content-Length"] = value.ToString(); }
        }

        public string ContentType
        {
            // Unlike ContentLength, returns null when the header is absent.
            get { string value; return this.Headers.TryGetValue("Content-Type", out value) ? value : null; }
            set { this.Headers["Content-Type"] = value; }
        }
    }
}
