/*
 * Records whether an attachment upload succeeded, treating a null or empty error as success;
 * Message is then File Uploaded., otherwise the error text.
 */
namespace LanleVan.Framework.JIRA
{
	public class JIRAAttachmentResult : IJIRAResult
	{
        public JIRAAttachmentResult()
        {
            Success = false;
        }

        public bool Success {
            get;
            private set;
        }

        public string Message {
            get;
            private set;
        }
        public void SetWebResult (UnityEngine.WWW www)
        {
            _www = www;

            Success = string.IsNullOrEmpty(_www.error);
            Message = Success ? "File Uploaded." : _www.error;
        }

		UnityEngine.WWW _www;
	}
}
