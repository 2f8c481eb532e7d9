using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LanleVan.Framework.WebClient;
using Xunit;

namespace Game.Tests.Framework
{
    public class WebClientTests
    {
        [Fact]
        public async Task RequestReadsStatusHeadersAndBodyFromAServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            string received = null;
            Task server = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    byte[] buffer = new byte[4096];
                    StringBuilder request = new StringBuilder();
                    while (!request.ToString().Contains("\r\n\r\n"))
                        request.Append(Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
                    received = request.ToString();
                    byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Type: text/plain\r\nContent-Length: 5\r\n\r\nnope!");
                    stream.Write(response, 0, response.Length);
                }
            });

            using (HttpClientRequest request = new HttpClientRequest("http://127.0.0.1:" + port + "/issues?id=7"))
            {
                request.Headers["Accept"] = "text/plain";
                HttpClientResponse response = request.SendRequest();
                byte[] body = new byte[16];
                int read = response.ReadBody(body, 0, body.Length);

                Assert.Equal(HttpStatus.Not_Found, response.StatusCode);
                Assert.Equal("Not Found", response.StatusMessage);
                Assert.Equal("text/plain", response.ContentType);
                Assert.Equal(5, response.ContentLength);
                Assert.Equal("nope!", Encoding.ASCII.GetString(body, 0, read));
            }
            await server;
            listener.Stop();
            Assert.StartsWith("GET http://127.0.0.1:" + port + "/issues?id=7 HTTP/1.1\r\n", received);
            Assert.Contains("Accept: text/plain\r\n", received);
        }

        [Fact]
        public void QueryStringDecodesPlusAndPercentEscapes()
        {
            var values = HtmlQueryString.Parse("summary=Ship+lost%21&key=OT-1");
            Assert.Equal("Ship lost!", values["summary"]);
            Assert.Equal("OT-1", values["key"]);
            Assert.Throws<InvalidOperationException>(() => HtmlQueryString.StripEncoding("bad%2"));
        }
    }
}
