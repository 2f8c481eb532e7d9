// Stand-in for a JIRA server: a small replacement that listens on loopback only and does the work of the REST calls
// the bug report window makes. It creates issues (POST /rest/api/2/issue), takes attachments
// (multipart POST /rest/api/2/issue/{key}/attachments), reads an issue with its attachments
// (GET /rest/api/2/issue/{key}) and serves an attachment (GET /secure/attachment/{id}/{name}). Every call needs the
// Basic credentials it was started with; others are refused with 401 Unauthorized. Issues live in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace JiraServer
{
    public class Attachment
    {
        public int Id;
        public string FileName;
        public string MimeType;
        public byte[] Content;
    }

    public class Issue
    {
        public int Id;
        public string Key;
        public JsonObject Fields;
        public List<Attachment> Attachments = new List<Attachment>();
    }

    public class JiraServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _authorization;
        readonly object _lock = new object();
        readonly List<Issue> _issues = new List<Issue>();
        readonly Thread _thread;
        int _nextIssueId = 10000;
        int _nextAttachmentId = 20000;

        public JiraServer(int port, string user, string password)
        {
            Root = "http://127.0.0.1:" + port;
            _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            _listener.Prefixes.Add(Root + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "JiraServer" };
            _thread.Start();
        }

        public string Root { get; private set; }

        public Issue[] Issues
        {
            get { lock (_lock) return _issues.ToArray(); }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was closed.
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            if (request.Headers["Authorization"] != _authorization)
            {
                Json(context, 401, new JsonObject { ["errorMessages"] = new JsonArray("You are not authenticated. Authentication required to perform this operation."), ["errors"] = new JsonObject() });
                return;
            }
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            if (request.HttpMethod == "POST" && path.SequenceEqual(new[] { "rest", "api", "2", "issue" }))
                CreateIssue(context);
            else if (request.HttpMethod == "POST" && path.Length == 6 && path.Take(4).SequenceEqual(new[] { "rest", "api", "2", "issue" }) && path[5] == "attachments")
                AddAttachments(context, path[4]);
            else if (request.HttpMethod == "GET" && path.Length == 5 && path.Take(4).SequenceEqual(new[] { "rest", "api", "2", "issue" }))
                GetIssue(context, path[4]);
            else if (request.HttpMethod == "GET" && path.Length == 4 && path[0] == "secure" && path[1] == "attachment")
                GetAttachment(context, path[2]);
            else
                Json(context, 404, Errors("No resource at " + request.Url.AbsolutePath));
        }

        static JsonObject Errors(string message)
        {
            return new JsonObject { ["errorMessages"] = new JsonArray(message), ["errors"] = new JsonObject() };
        }

        void CreateIssue(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            JsonObject fields = (JsonNode.Parse(body) as JsonObject)?["fields"] as JsonObject;
            JsonObject errors = new JsonObject();
            string project = fields?["project"]?["key"]?.GetValue<string>();
            if (string.IsNullOrEmpty(project)) errors["project"] = "project is required";
            if (string.IsNullOrEmpty(fields?["summary"]?.GetValue<string>())) errors["summary"] = "You must specify a summary of the issue.";
            if (string.IsNullOrEmpty(fields?["issuetype"]?["name"]?.GetValue<string>())) errors["issuetype"] = "issue type is required";
            if (errors.Count > 0)
            {
                Json(context, 400, new JsonObject { ["errorMessages"] = new JsonArray(), ["errors"] = errors });
                return;
            }
            Issue issue;
            lock (_lock)
            {
                int number = _issues.Count(i => i.Key.StartsWith(project + "-")) + 1;
                issue = new Issue { Id = _nextIssueId++, Key = project + "-" + number, Fields = (JsonObject)fields.DeepClone() };
                _issues.Add(issue);
            }
            Json(context, 201, new JsonObject { ["id"] = issue.Id.ToString(), ["key"] = issue.Key, ["self"] = Root + "/rest/api/2/issue/" + issue.Id });
        }

        Issue Find(string idOrKey)
        {
            lock (_lock) return _issues.FirstOrDefault(i => i.Key == idOrKey || i.Id.ToString() == idOrKey);
        }

        void AddAttachments(HttpListenerContext context, string idOrKey)
        {
            string token = context.Request.Headers["X-Atlassian-Token"];
            if (token != "nocheck" && token != "no-check")
            {
                Json(context, 403, Errors("XSRF check failed"));
                return;
            }
            Issue issue = Find(idOrKey);
            if (issue == null)
            {
                Json(context, 404, Errors("Issue Does Not Exist"));
                return;
            }
            string contentType = context.Request.ContentType ?? "";
            int at = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (at < 0)
            {
                Json(context, 400, Errors("Expected a multipart/form-data body"));
                return;
            }
            string boundary = contentType.Substring(at + 9).Split(';')[0].Trim().Trim('"');
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            JsonArray added = new JsonArray();
            foreach (Attachment part in Multipart.Parse(body.ToArray(), boundary))
            {
                lock (_lock)
                {
                    part.Id = _nextAttachmentId++;
                    issue.Attachments.Add(part);
                }
                added.Add(Describe(part));
            }
            Json(context, 200, added);
        }

        JsonObject Describe(Attachment attachment)
        {
            return new JsonObject
            {
                ["self"] = Root + "/rest/api/2/attachment/" + attachment.Id,
                ["id"] = attachment.Id.ToString(),
                ["filename"] = attachment.FileName,
                ["mimeType"] = attachment.MimeType,
                ["size"] = attachment.Content.Length,
                ["content"] = Root + "/secure/attachment/" + attachment.Id + "/" + Uri.EscapeDataString(attachment.FileName)
            };
        }

        void GetIssue(HttpListenerContext context, string idOrKey)
        {
            Issue issue = Find(idOrKey);
            if (issue == null)
            {
                Json(context, 404, Errors("Issue Does Not Exist"));
                return;
            }
            JsonObject fields = (JsonObject)issue.Fields.DeepClone();
            fields["attachment"] = new JsonArray(issue.Attachments.Select(a => (JsonNode)Describe(a)).ToArray());
            Json(context, 200, new JsonObject { ["id"] = issue.Id.ToString(), ["key"] = issue.Key, ["self"] = Root + "/rest/api/2/issue/" + issue.Id, ["fields"] = fields });
        }

        void GetAttachment(HttpListenerContext context, string id)
        {
            Attachment attachment;
            lock (_lock) attachment = _issues.SelectMany(i => i.Attachments).FirstOrDefault(a => a.Id.ToString() == id);
            if (attachment == null) Json(context, 404, Errors("Attachment not found"));
            else Reply(context, 200, attachment.MimeType, attachment.Content);
        }

        static void Json(HttpListenerContext context, int status, JsonNode body)
        {
            Reply(context, status, "application/json;charset=UTF-8", Encoding.UTF8.GetBytes(body.ToJsonString()));
        }

        static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    // The file parts of a multipart/form-data body.
    static class Multipart
    {
        public static IEnumerable<Attachment> Parse(byte[] body, string boundary)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            int start = IndexOf(body, delimiter, 0);
            while (start >= 0)
            {
                int headerStart = start + delimiter.Length + 2;
                int next = IndexOf(body, delimiter, headerStart);
                if (next < 0) yield break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headerStart);
                if (headerEnd < 0 || headerEnd > next) yield break;
                string[] headers = Encoding.UTF8.GetString(body, headerStart, headerEnd - headerStart).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                string disposition = headers.FirstOrDefault(h => h.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) ?? "";
                string type = headers.FirstOrDefault(h => h.StartsWith("Content-Type", StringComparison.OrdinalIgnoreCase));
                string fileName = Parameter(disposition, "filename");
                int contentStart = headerEnd + 4, contentLength = next - 2 - contentStart;
                if (fileName != null && Parameter(disposition, "name") == "file" && contentLength >= 0)
                    yield return new Attachment
                    {
                        FileName = fileName,
                        MimeType = type != null ? type.Substring(type.IndexOf(':') + 1).Trim() : "application/octet-stream",
                        Content = body.Skip(contentStart).Take(contentLength).ToArray()
                    };
                start = next;
            }
        }

        static string Parameter(string header, string name)
        {
            foreach (string part in header.Split(';'))
            {
                string[] pair = part.Trim().Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0] == name) return pair[1].Trim('"');
            }
            return null;
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int k = 0;
                while (k < pattern.Length && data[i + k] == pattern[k]) k++;
                if (k == pattern.Length) return i;
            }
            return -1;
        }
    }
}
