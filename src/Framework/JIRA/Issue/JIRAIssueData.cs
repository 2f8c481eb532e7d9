/*
 * Holds the fields of a new issue and turns them into the JSON request body by wrapping itself in
 * JIRASerializableIssue and serializing that.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace LanleVan.Framework.JIRA.Issue
{
    public class JIRAIssueData : IJIRAData
    {
        public JIRAIssueData()
        {
            _serializer = JIRAHelpers.DefaultSerializer;

            // Environment defaults to empty rather than null, and Labels to an empty list; both
            // are serialized as they stand.
            Environment = string.Empty;
            Labels = new List<string>();
        }

        public IssueType IssueType { get; set; }
        public string Summary { get; set; }
        public string Project { get; set; }
        public string Description { get; set; }
        public IssuePriority Priority { get; set; }
        public string Assignee { get; set; }
        public string Environment { get; set; }
        public ICollection<string> Labels { get; private set; }

        public void AddLabel(string label)
        {
            // Skips duplicates, so adding the same label twice leaves one copy.
            if (!Labels.Contains (label)) {
                Labels.Add (label);
            }
        }

        public void RemoveLabel(string label)
        {
            Labels.Remove (label);
        }

        public string AsJson() {
            var jsonData = new JIRASerializableIssue( this );
            var jsonString =_serializer.ToJson<JIRASerializableIssue>(jsonData);
            // The JSON is logged before it is returned.
            Debug.Log( jsonString );
            return jsonString;
        }

        private IJIRASerializer _serializer;
    }
}
