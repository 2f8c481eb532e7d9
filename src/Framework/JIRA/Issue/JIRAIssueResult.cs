/*
 * Interprets the web response to an issue-creation request. On success it records the issue key
 * and builds a browse URL from the returned self link. On failure, BugId and Message both carry
 * error text from the JSON error body, the raw response or the transport error.
 */
using UnityEngine;
using System.Linq;

namespace LanleVan.Framework.JIRA.Issue
{
    public class JIRAIssueResult : IJIRAResult
	{
		public JIRAIssueResult ()
		{
            _serializer = JIRAHelpers.DefaultSerializer;

			Success = false;
			// Until SetWebResult runs, BugId holds the same placeholder text as Message.
			BugId = "POST not initiated/finished.";
			Message = "POST not initiated/finished.";
			Url = string.Empty;
		}

        public bool Success {
            get;
            private set;
        }

        public string BugId {
            get;
            private set;
        }

        public string Url {
            get;
            private set;
        }

        public string Message {
            get;
            private set;
        }

        public void SetWebResult(WWW www)
        {
            bool noError = (www.error == null);

            if (noError) {
                // "result" is the raw object corresponding to the JSON you get back.
                var result = DeserialzeResponse<RawJIRAIssueResult>(www.text);

                // A non-empty id is the success test; key becomes BugId.
                if (result != null && !string.IsNullOrEmpty(result.id)) { // successfully created a bug
                    Success = true;
                    BugId = result.key;
                    string host = result.self, keyPath = string.Format("browse/{0}", BugId);
                    // The browse link keeps self up to and including the slash before rest/. For
                    // self H/rest/api/2/issue/7 and key K-1, Url is H/browse/K-1. If self has no
                    // /rest/, IndexOf gives -1, the prefix is empty, and Url is just browse/K-1.
                    var indexOfRest = host.IndexOf("/rest/") + 1;
                    host = host.Substring(0, indexOfRest);
                    Url = host + keyPath;
                    Message = string.Format("{0} Created", BugId);
                } else { // there were errors
                    // The same text is parsed a second time, as an error object, only after the
                    // success shape fails.
                    var errors = DeserialzeResponse<RawJIRAIssueErrorResult>(www.text);
                    if (errors != null) {
                        BugId = "Errors:\n";
                        foreach (var kvp in errors.errors) {
                            BugId += string.Format ( "{0}: {1}", kvp.Key, kvp.Value);
                        }
                    } else {
                        BugId = www.text;
                    }
                    
                    Message = BugId;
                }
            } else {
                Debug.Log(www.error);
                BugId = www.error;
                if (www.error.Contains("Unauthorized")) {
                    BugId =  string.Format("{0}. Check your username/password.", BugId);
                } else if (www.error.Contains("Forbidden")) {
                    BugId =  string.Format("{0}. Bad login: try logging in to JIRA in a browser (on any device), then try sending again.", BugId);
                }


                // Message mirrors BugId in every failure path, so callers can read either.
                Message = BugId;
            }


        }

        private T DeserialzeResponse<T>(string text) where T : new()
        {
            try {
                return _serializer.Deserialize<T>(text);
            } catch(System.Exception e)  {
                Debug.LogError (string.Format ("{0}\n{1}\n", e.Message, e.StackTrace));
                return default(T);
            }
        }

        public override string ToString()
        {
            return Message;
        }

		IJIRASerializer _serializer;
	}
}
