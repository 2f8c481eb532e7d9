/*
 * Sends a bare HTTP GET over a raw TCP connection and hands the open stream to a response parser.
 * The constructor fixes the URL and sets the protocol version and the Host header. SendRequest
 * connects, writes the request line and every header, then builds an HttpClientResponse that reads
 * from the same stream. The client and stream stay open until Dispose, so the response body has to
 * be read before disposing.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace LanleVan.Framework.WebClient
{
    public class HttpClientRequest : HttpMessageBase, IDisposable
    {
        private TcpClient _client = null;
        private NetworkStream _stream = null;

        public HttpClientRequest(string url)
            : this(string.IsNullOrEmpty(url) ? null : new Uri(url))
        {
        }

        public HttpClientRequest(Uri url)
        {
            if (url == null)
            {
                throw new Exception("The HTTP request object must not have an null URL string!");
            }
            this.URL = url;
            this.ProtocalVersion = HttpMessageBase.DefaultProtocolVersion;
            // Authority includes the port only when it is not the scheme's default.
            this.Headers["Host"] = url.Authority;
        }

        public Uri URL { get; private set; }

        public HttpClientResponse SendRequest()
        {
            _client = new TcpClient();
            // The port comes from the Uri, so a URL without one uses its scheme's default.
            _client.Connect(this.URL.Host, this.URL.Port);
            _stream = _client.GetStream();

            // The request is written in full before the response constructor starts reading the
            // header.
            WriteRequest(_stream);
            return new HttpClientResponse(_stream);
        }

        private void WriteRequest(NetworkStream stream)
        {
            HttpStreamWriter writer = new HttpStreamWriter(stream);

            // The request line carries the full absolute URI, not just the path.
            writer.WriteHeaderRequestLine("GET", this.URL.AbsoluteUri, this.ProtocalVersion);
            // This includes the Content-Length of "0" seeded by the base constructor, so that
            // header is always sent unless it is removed.
            foreach (KeyValuePair<string, string> pair in this.Headers)
            {
                writer.WriteHeaderKeyValuePair(pair.Key, pair.Value);
            }
            writer.WriteHeaderEnd();
        }

        /// <summary>
        /// Each field is nulled after closing, so later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }

            if (_client != null)
            {
                _client.Close();
                _client = null;
            }
        }        
    }
}
