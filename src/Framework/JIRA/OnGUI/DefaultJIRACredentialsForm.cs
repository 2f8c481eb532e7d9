/*
 * Draws the default credentials panel with IMGUI: a labelled username text field and a masked
 * password field, spaced with the base form's editor-or-build sizes.
 */
namespace LanleVan.Framework.JIRA.OnGUI
{
    using UnityEngine;

    public class DefaultJIRACredentialsForm : JIRACredentialsForm
    {
        public DefaultJIRACredentialsForm()
        {

        }

        public override void OnGUI()
        {
            GUILayout.BeginVertical();

            GUILayout.Space(ControlSpacing);

            GUILayout.BeginHorizontal();
            GUILayout.Label("Username", GUILayout.Width(150));
            Username = GUILayout.TextField(Username, GUILayout.Width(225), GUILayout.Height(FieldHeight));
            // IsUserValid is checked on every GUI pass, so the warning follows the current text;
            // the base version always returns true, so the label only appears if a subclass
            // overrides it.
            if (!IsUserValid())
            {
                GUI.color = Color.yellow;
                GUILayout.Label(UsernameErrorMessage);
                GUI.color = Color.white;
            }
            GUILayout.EndHorizontal();

            GUILayout.Space(5);

            GUILayout.BeginHorizontal();
            GUILayout.Label("Password", GUILayout.Width(150));
            Password = GUILayout.PasswordField(Password, '*', GUILayout.Width(225), GUILayout.Height(FieldHeight));
            GUILayout.EndHorizontal();

            GUILayout.Space(ControlSpacing);
            GUILayout.EndVertical();
        }
    }
}
