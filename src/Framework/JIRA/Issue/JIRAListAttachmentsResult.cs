/*
 * Interprets the response to a fetch of a whole issue, reading its fields.attachment list into
 * Attachments. Success is set whenever the body deserializes as an issue, even with zero
 * attachments. Failures build Message from the error body, the raw text or the transport error.
 */
using UnityEngine;
using System.Linq;

namespace LanleVan.Framework.JIRA.Issue
{
	// result of a list attachments request
	public class JIRAListAttachmentsResult : IJIRAResult
	{
		public JIRAListAttachmentsResult()
		{
			_serializer = JIRAHelpers.DefaultSerializer;

			Success = false;
			Message = "POST not initiated/finished.";
		}

		public bool Success {
			get;
			private set;
		}

		public string Message {
			get;
			private set;
		}

		public RawJIRAAttachment[] Attachments {
			get;
			private set;
		}

		public void SetWebResult(WWW www)
		{
			bool noError = (www.error == null);

			if (noError) {
				// "result" is the raw object corresponding to the JSON you get back.
				var result = DeserialzeResponse<JIRASerializableIssue>(www.text);

				if (result != null) { 
					// successfully got the bug
					Success = true;
					// Attachments may be null when the issue JSON carries no attachment field; the
					// check below covers both null and empty.
					Attachments = result.fields.attachment;

					if (Attachments == null || Attachments.Length == 0) {
						Message = "No attachments found";
					} else {
						// Example: three entries give the message 3 attachements found.
						Message = string.Format("{0} attachements found", Attachments.Length);
					}
				} else { // there were errors
					// Reached when the issue parse returned null, including the case where it
					// threw and was logged.
					var errors = DeserialzeResponse<RawJIRAIssueErrorResult>(www.text);
					if (errors != null) {
						Message = "Errors:\n";
						foreach (var kvp in errors.errors) {
							Message += string.Format ( "{0}: {1}", kvp.Key, kvp.Value);
						}
					} else {
						Message = www.text;
					}
				}
			} else {
				Debug.Log (www.error);
				Message = www.error;
				if (www.error.Contains ("Unauthorized")) {
					Message = string.Format ("{0}. Check your username/password.", Message);
				} else if (www.error.Contains ("Forbidden")) {
					Message = string.Format ("{0}. Bad login: try logging in to JIRA in a browser (on any device), then try sending again.", Message);
				}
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
