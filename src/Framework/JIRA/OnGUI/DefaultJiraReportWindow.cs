/*
 * Concrete report window that supplies a project key, plus a static Toggle that either destroys
 * the window object found by name or creates a new one that survives scene loads and hosts this
 * component.
 */
namespace LanleVan.Framework.JIRA.OnGUI
{
	using UnityEngine;

	public class DefaultJiraReportWindow : JIRAReportWindow
	{
		protected override string Project
		{
			get
			{
				Debug.LogWarning("Example implementation: You are probably using the wrong project (using: " + JIRAProjects.Lexica + ")");
				return JIRAProjects.LexicaY2;
			}
		}

        public static void Toggle()
        {
            GameObject bugWindow = GameObject.Find(GAME_OBJECT_NAME);
			if(bugWindow != null)
			{
				Destroy(bugWindow);
			}
			else
			{
				bugWindow = new GameObject(GAME_OBJECT_NAME);
				DontDestroyOnLoad(bugWindow);
				bugWindow.AddComponent<DefaultJiraReportWindow>();
			}
        }
	}
}
