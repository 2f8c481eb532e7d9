/*
 * Callback signature that checks a username string and returns a boolean.
 */
using UnityEngine;

namespace LanleVan.Framework.JIRA.OnGUI
{
    public delegate bool ValidateUserDelegate(string username);
}
