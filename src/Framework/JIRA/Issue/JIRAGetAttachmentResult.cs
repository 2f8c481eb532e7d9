/*
 * Interprets the finished web request for an attachment download. A response with no error and
 * with bytes becomes a copied byte array; otherwise Message is built from the JSON error body, the
 * raw text, or the transport error with a login hint.
 */
using UnityEngine;
using System.Linq;

namespace LanleVan.Framework.JIRA.Issue
{
	// Result of a get attachment request
	public class JIRAGetAttachmentResult : IJIRAResult
	{
		public JIRAGetAttachmentResult()
		{
            _serializer = JIRAHelpers.DefaultSerializer;

            Success = false;
			Message = "POST not initiated/finished.";
		}

        public bool Success {
            get;
            private set;
        }

		public byte[] Attachment {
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
            // Success needs both no transport error and at least one downloaded byte; an empty
            // body is treated as an error response.
            if (noError) {
                Debug.Log (www.text);
                if (www.bytesDownloaded > 0) {
                    Success = true;
                    // WWW bytes weird, get a copy
                    var tmpBytes = www.bytes;
                    Attachment = new byte[tmpBytes.Length];
                    System.Buffer.BlockCopy (tmpBytes, 0, Attachment, 0, Attachment.Length);
                } else {
                    // If the body parses as an error object, each errors entry is appended as key:
                    // value, so summary mapped to required gives Errors: then summary: required on
                    // the next line; if parsing fails, the raw text is used.
                    var errRes = DeserialzeResponse<RawJIRAIssueErrorResult> (www.text);
                    if (errRes != null) {
                        Message = "Errors:\n";
                        foreach (var kvp in errRes.errors) {
                            Message += string.Format ( "{0}: {1}", kvp.Key, kvp.Value);
                        }
                    } else {
                        Message = www.text;
                    }
                }
            } else {
                // error
                Debug.Log (www.error);
                Message = www.error;
                // Only one hint is added; Forbidden is checked only when Unauthorized is absent.
                if (www.error.Contains ("Unauthorized")) {
                    Message = string.Format ("{0}. Check your username/password.", Message);
                } else if (www.error.Contains ("Forbidden")) {
                    Message = string.Format ("{0}. Bad login: try logging in to JIRA in a browser (on any device), then try sending again.", Message);
                }
            }
        }

        /// <summary>
        /// Any deserialization exception is logged and turned into null, which callers treat as the
        /// body not having that shape.
        /// </summary>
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

        /// <summary>
        /// Taken from JIRAHelpers.DefaultSerializer at construction, so later changes to the
        /// default do not affect this instance.
        /// </summary>
        private IJIRASerializer _serializer;
	}
}
