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
        // Answers one request with the response and closes, giving back the request it read.
        static Task<string> Serve(TcpListener listener, string response)
        {
            return Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    byte[] buffer = new byte[4096];
                    StringBuilder request = new StringBuilder();
                    while (!request.ToString().Contains("\r\n\r\n"))
                        request.Append(Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
                    byte[] data = Encoding.ASCII.GetBytes(response);
                    stream.Write(data, 0, data.Length);
                    return request.ToString();
                }
            });
        }

        [Fact]
        public async Task RequestReadsStatusHeadersAndBodyFromAServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task<string> server = Serve(listener, "HTTP/1.1 404 Not Found\r\ncontent-type: text/plain\r\ncontent-length: 5\r\n\r\nnope!");

            using (HttpClientRequest request = new HttpClientRequest("http://127.0.0.1:" + port + "/issues?id=7"))
            {
                request.Headers["Accept"] = "text/plain";
                Assert.Null(request.ContentType);
                HttpClientResponse response = request.SendRequest();
                byte[] body = new byte[16];
                int read = response.ReadBody(body, 0, body.Length);

                Assert.Equal(HttpStatus.Not_Found, response.StatusCode);
                Assert.Equal("Not Found", response.StatusMessage);
                Assert.Equal("text/plain", response.ContentType);
                Assert.Equal(5, response.ContentLength);
                Assert.Equal("nope!", Encoding.ASCII.GetString(body, 0, read));
            }
            string received = await server;
            listener.Stop();
            Assert.StartsWith("GET http://127.0.0.1:" + port + "/issues?id=7 HTTP/1.1\r\n", received);
            Assert.Contains("Accept: text/plain\r\n", received);
            Assert.Contains("Host: 127.0.0.1:" + port + "\r\n", received);
        }

        [Fact]
        public async Task AResponseCutOffInItsHeaderFailsInsteadOfHanging()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task<string> server = Serve(listener, "HTTP/1.1 200 OK\r\n");

            using (HttpClientRequest request = new HttpClientRequest("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"))
            {
                Task<HttpClientResponse> send = Task.Run(() => request.SendRequest());
                Assert.Same(send, await Task.WhenAny(send, Task.Delay(5000)));
                Assert.True(send.IsFaulted);
            }
            await server;
            listener.Stop();
        }

        [Fact]
        public void QueryStringDecodesPlusAndPercentEscapes()
        {
            var values = HtmlQueryString.Parse("summary=Ship+lost%21&key=OT-1");
            Assert.Equal("Ship lost!", values["summary"]);
            Assert.Equal("OT-1", values["key"]);
            Assert.Throws<InvalidOperationException>(() => HtmlQueryString.StripEncoding("bad%2"));
            values = HtmlQueryString.Parse("debug&token=YQ==");
            Assert.Equal("", values["debug"]);
            Assert.Equal("YQ==", values["token"]);
            Assert.Empty(HtmlQueryString.Parse(""));
        }
    }
}
