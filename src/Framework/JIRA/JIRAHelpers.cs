/*
 * Holds the serializer shared by the issue data and result classes, each of which copies it when
 * constructed.
 */
using System;
using UnityEngine;

namespace LanleVan.Framework.JIRA
{
	public static class JIRAHelpers 
	{
        private static IJIRASerializer _defaultSerializer = new JsonFxSerializer ();
        public static  IJIRASerializer DefaultSerializer {
            get { return _defaultSerializer; }
            // Null is rejected with a NullReferenceException; a new value reaches only objects
            // constructed afterwards.
            set { 
                if (value == null) {
                    throw new NullReferenceException ("Cannot set the default JIRA Serializer to a null object.");
                }

                _defaultSerializer = value;
            }
        }
	}
}
