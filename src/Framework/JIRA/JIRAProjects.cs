/*
 * Fixed project key strings exposed as read-only properties.
 */
namespace LanleVan.Framework.JIRA
{
	public static class JIRAProjects
	{
        public static string LexicaY2 { get { return "LEXICATWO"; } }
		public static string Lexica { get { return "LEXICA"; } }
	}
}
