using UnityEngine;
using LanleVan.Framework.JIRA.User;

namespace LanleVan.Framework.JIRA.OnGUI
{
    public delegate bool ValidateUserDelegate(string username);
}
