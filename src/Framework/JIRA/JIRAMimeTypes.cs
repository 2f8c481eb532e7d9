/*
 * MIME type strings passed as the content type of uploaded form data; the text and image upload
 * methods use TextPlain and ImagePng.
 */
namespace LanleVan.Framework.JIRA
{
	// https://developer.jira.com/Documentation/REST/Concepts/MIME-types
	public static class JIRAMimeTypes
	{
		public static string TextPlain { get { return "text/plain"; } }
		public static string ImagePng { get { return "image/png"; } }
		public static string ApplicationZip { get { return "application/zip"; } }
	}
}
