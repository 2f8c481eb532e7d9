/*
 * Mirrors the JSON body of an issue. Property names are lowercase to match the field names, and
 * nested objects wrap the project as a key and the issue type, assignee and priority as a name.
 * The same shape is used to read issues back, in which case fields.attachment is filled.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace LanleVan.Framework.JIRA.Issue
{
    public class JIRASerializableIssue {

        /// <summary>
        /// Labels are copied into a new array, so later label changes on the data object do not
        /// alter this payload. The issue type goes through GetRequestIssueName, and priority uses
        /// its enum name.
        /// </summary>
        public JIRASerializableIssue(JIRAIssueData data)
        {
            // process fields data classes
            var labels = new List<string> (data.Labels);

            fields = new JIRADataFields() {
                project = GetKeyObject(data.Project),
                description = data.Description,
                summary = data.Summary,
                issuetype = GetNameObject(data.IssueType.GetRequestIssueName ()),
                assignee = GetNameObject(data.Assignee),
                priority = GetNameObject(data.Priority.ToString()),
                environment = data.Environment,
                labels = labels.ToArray()
            };
        }

        /// <summary>
        /// Required by the new() constraint of DeserialzeResponse when reading issues back; it
        /// leaves fields null.
        /// </summary>
        public JIRASerializableIssue() { }

        public JIRADataFields fields { get; set; }

        static FieldNameObject GetNameObject(string n) {
            return new FieldNameObject() { name = n };
        }

        static FieldKeyObject GetKeyObject(string k) {
            return new FieldKeyObject() { key = k };
        }
    }

    public class JIRADataFields {
        public JIRADataFields() { }

        public FieldKeyObject project { get; set; }
        public FieldNameObject issuetype { get; set; }
        public string summary { get; set; }
        public string description { get; set; }
        public FieldNameObject assignee { get; set; }
        public FieldNameObject priority { get; set; }
        public string environment { get; set; }
        public string[] labels { get; set; }
        /// <summary>
        /// Marks null as the default, so serializers that honour DefaultValueAttribute can leave
        /// the field out of outgoing issue bodies.
        /// </summary>
        [DefaultValue((string)null)]
        public RawJIRAAttachment[] attachment { get; set; }
    }


    public class FieldNameObject
    {
        public string name;

        public FieldNameObject() { }
    }

    public class FieldKeyObject
    {
        public string key;

        public FieldKeyObject() { }
    }

    /// <summary>
    /// One entry of an issue's attachment list as read back from the server.
    /// </summary>
    public class RawJIRAAttachment
    {
        public RawJIRAAttachment() { }

        public string self { get; set; }
        public string filename { get; set; }
        public string content { get; set; }
        public string mimeType { get; set; }

        public override string ToString()
        {
            return string.Format("self {0} filename {1} content {2} mimeType {3}", self, filename, content, mimeType);
        }

    }
}
