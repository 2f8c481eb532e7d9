/*
 * Uploads a file to an existing issue as a multipart form posted to that issue's attachments URL.
 * Each public method is a coroutine that builds the request, yields until it completes, then
 * reports the outcome through a JIRAAttachmentResult. The header dictionary is shared across
 * uploads: the constructor seeds the authorization and connection headers, and each upload adds
 * the token header and the form's own headers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace LanleVan.Framework.JIRA
{
    // Attaches to a JIRA bug report
    public class JIRAAttachmentRequest
    {
		/// <summary>
		/// bugId is not validated here, unlike in the BugId setter.
		/// </summary>
		public JIRAAttachmentRequest(string bugId, JIRACredentials creds)
		{            
			_bugId = bugId;
			_creds = creds;

            _requestResult = new JIRAAttachmentResult ();

			// Basic authentication header details
            this._headers = new Dictionary<string, string>
            {
                { "Authorization", _creds.HeaderValue }, { "Accept", "*/*"}, { "Connection", "keep-alive" }
            };
		}

		public string BugId
		{
			get { return _bugId; }
			set { 
				if (string.IsNullOrEmpty(value)) {
					// Rejects both null and empty ids, with a NullReferenceException.
					throw new System.NullReferenceException ("BugId cannot be empty or null");
				}
				_bugId = value;
			}
		}

		/// <summary>
		/// Rebuilt from the current bug id on each read, so changing BugId redirects later uploads.
		/// </summary>
		public string Url {
			get {
				return JIRAUrl.CreateAttachmentUrl(_bugId);
			}
		}

        public IEnumerator PostTextAsAttachment(string text, string fileName = "console.log")
        {
            Debug.Log( "Attaching Debug Console: " + this.Url );
            
            // Text is sent as UTF-8 bytes with the plain-text MIME type.
            byte[] fileData = System.Text.Encoding.UTF8.GetBytes (text);
            var www = CreateFileRequestWWW(fileData, fileName, JIRAMimeTypes.TextPlain);
                        
            // Wait until the file is attached.
            yield return www;
            ReportResult( www );
            
            yield return null; // Terminate coroutine.
        }

		public IEnumerator PostImageAttachment(string path, string filename = "image.png")
		{
			Debug.Log( "Attaching Image: " + this.Url );
			
			// Ends the coroutine without a request when the file is missing or lacks a png
			// extension; IsPngImage logs which.
			if (!IsPngImage(path)) {
				yield break;
			}
			
			byte[] imageData = File.ReadAllBytes(path);
			var www = CreateFileRequestWWW(imageData, filename, JIRAMimeTypes.ImagePng);
			
			// Wait until the screenshot is attached.
			yield return www;
			ReportResult( www );

			yield return null; // Terminate coroutine.
		}

		public IEnumerator PostDataAsAttachment(byte[] data, string fileName, string mimetype) {
			Debug.Log( "Attaching Data File: " + Url );

			var www = CreateFileRequestWWW(data, fileName, mimetype);
			
			// Wait until the file is attached.
			yield return www;
			
			ReportResult(www);

			yield return null; // Terminate coroutine.
		}

		/// <summary>
		/// Logs a header set with the Authorization value replaced by a placeholder, so the
		/// credentials are not written to the log.
		/// </summary>
		void PrintHeaders(string title, Dictionary<string, string> headers) {
			var sb = new StringBuilder();
			sb.AppendLine(title);
			foreach (var kvp in headers) {
				var value = kvp.Key == "Authorization" ? "<hidden>" : kvp.Value;
				sb.AppendFormat("{0}: {1}\n", kvp.Key, value);
			}
			Debug.Log( sb );
		}
		
		UnityEngine.WWW CreateFileRequestWWW(byte[] data, string filename, string mimetype) {
            WWWForm wwwform = new WWWForm ();

            // Attach the data as a binary blob.
            wwwform.AddBinaryData("file", data, filename, mimetype);

            // JIRA requires this header to bypass XSRF checking.
            _headers["X-Atlassian-Token"] = "nocheck";

            // Copies the form's headers, such as its multipart content type, over any earlier
            // values, so each upload replaces the previous form's entries.
            foreach (System.Collections.DictionaryEntry item in wwwform.headers) {
                _headers[item.Key.ToString()] = item.Value.ToString();
            }

            // Send the request to JIRA.
            return new WWW(Url, wwwform.data, _headers);
        }

		void ReportResult(WWW www)
		{
            _requestResult.SetWebResult(www);

            // On failure, both the sent and the received headers are logged to help trace the
            // rejection.
            if (_requestResult.Success) {
                Debug.Log(_requestResult.Message);
            } else {
                Debug.LogError("Error Attaching File.");
                Debug.LogError(_requestResult.Message);
                PrintHeaders("Request Headers", this._headers);
                PrintHeaders("Response Headers", www.responseHeaders);
            }
		}

		/// <summary>
		/// Checks that the file exists and that its extension contains png, so shot.png passes;
		/// each failure logs its own message.
		/// </summary>
		bool IsPngImage(string path) {
			if (File.Exists(path)) {
				var fi = new FileInfo(path);
				if (fi.Extension.Contains("png")) {
					return true;
				}
				
				Debug.LogError( string.Format("Image provided not png format: {0}", path));
			} else {
				Debug.LogError( string.Format("Image not found: {0}", path));
			}
			
			return false;
		}

		/// <summary>
		/// Typed as the interface, so only Success, Message and SetWebResult are used here.
		/// </summary>
		IJIRAResult _requestResult;
        Dictionary<string, string> _headers;

		JIRACredentials _creds;
		string _bugId;
    }
}
