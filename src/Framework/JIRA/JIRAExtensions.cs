/*
 * Helpers for writing issue text and filling issue fields. The StringBuilder methods return the
 * builder so calls can chain. AppendState writes +label+: value, AppendRule writes a line of four
 * dashes, and AppendBoldLine writes *text*, each ending with a newline.
 */
using UnityEngine;
using System;
using System.Text;
using LanleVan.Framework.JIRA.Issue;
using LanleVan.Framework.Utility;

namespace LanleVan.Framework.JIRA
{
	public static class JIRAExtensions
	{
		/// <summary>
		/// Append game state information onto the StringBuilder and return the original builder.
		/// </summary>
		/// <param name="builder">Builder.</param>
		/// <param name="label">State label.</param>
		/// <param name="data">State value.</param>
        public static StringBuilder AppendState(this StringBuilder builder, string label, object data)
		{
            string newLn = Environment.NewLine;
            // data.ToString() is called directly; label Level with value 3 gives +Level+: 3.
            builder.AppendFormat("+{0}+: {1}{2}", label, data.ToString(), newLn);
			return builder;
		}

		public static StringBuilder AppendRule(this StringBuilder builder)
		{
			return builder.AppendLine("----");
		}

		public static StringBuilder AppendBoldLine(this StringBuilder builder, string text)
		{
            var newLn = Environment.NewLine;
            return builder.AppendFormat("*{0}*{1}", text, newLn);
		}

        /// <summary>
        /// Sets Environment from the platform's operating system and adds its Name as a label,
        /// which AddLabel keeps unique.
        /// </summary>
        public static void ApplyPlatformData(this JIRAIssueData issue)
        {
            var metadata = new PlatformMetaData();

            issue.Environment = metadata.OperatingSystem;
            issue.AddLabel (metadata.Name);
        }
	}		
}
