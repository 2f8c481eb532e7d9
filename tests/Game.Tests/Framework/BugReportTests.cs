using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class BugReportTests : IDisposable
    {
        readonly JiraServer.JiraServer _server;

        public BugReportTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new JiraServer.JiraServer(port, "tester", "secret");
            Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "https://jira.tracker.example=" + _server.Root);
            Player.Reset();
            Player.Execute("call DefaultJiraReportWindow.Toggle");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UNITY_HOST_MAP", null);
            _server.Dispose();
        }

        // Runs frames until the window shows text and is done sending.
        static string RunUntil(string text)
        {
            Stopwatch clock = Stopwatch.StartNew();
            string screen = Player.Screen();
            while ((!screen.Contains(text) || screen.Contains("...")) && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                Player.Frames(1);
                Thread.Sleep(5);
                screen = Player.Screen();
            }
            return screen;
        }

        static void Fill(string password, string summary)
        {
            Player.Execute("type Username tester");
            Player.Execute("type Password " + password);
            Player.Execute("type \"Issue Title\" " + summary);
            Player.Execute("type \"Detailed Description (Optional)\" Lost all fuel after the trade post");
            Player.Execute("click Improvement");
            Player.Execute("click Critical");
        }

        [Fact]
        public void SendingTheFormCreatesTheIssueAndAttachesTheScreenshot()
        {
            Fill("secret", "Ship stuck at the trade post");
            Player.Execute("click \"Grab Screenshot\"");
            Player.Execute("click Send");

            string screen = RunUntil("LEXICATWO-1 Created");

            Assert.Contains("[GUI Button] LEXICATWO-1 Created. Tap to enter another issue.", screen);
            JiraServer.Issue issue = _server.Issues.Single();
            Assert.Equal("Ship stuck at the trade post", (string)issue.Fields["summary"]);
            Assert.Equal("Lost all fuel after the trade post", (string)issue.Fields["description"]);
            Assert.Equal("Improvement", (string)issue.Fields["issuetype"]["name"]);
            Assert.Equal("Critical", (string)issue.Fields["priority"]["name"]);
            Assert.Equal(new[] { "FromGame", "WindowsPlayer" }, issue.Fields["labels"].AsArray().Select(l => (string)l));
            JiraServer.Attachment screenshot = issue.Attachments.Single();
            Assert.Equal("screenshot.png", screenshot.FileName);
            Assert.Equal("image/png", screenshot.MimeType);
            Assert.Equal("\u0089PNG", Encoding.Latin1.GetString(screenshot.Content, 0, 4));
        }

        [Fact]
        public void AWrongPasswordShowsTheRefusalAndCreatesNothing()
        {
            Fill("guess", "Ship stuck");
            Player.Execute("click Send");

            string screen = RunUntil("Check your username/password.");

            Assert.Contains("[GUI Label] 401 Unauthorized. Check your username/password.", screen);
            Assert.Empty(_server.Issues);
        }

        [Fact]
        public void AnEmptySummaryKeepsSendDisabled()
        {
            Fill("secret", "");
            Player.Execute("click Send");

            Assert.Contains("[GUI Button] Send (disabled)", Player.Screen());
            Assert.Contains("[GUI Label] Fill out all fields correctly and hit send!", Player.Screen());
            Assert.Empty(_server.Issues);
        }
    }
}
