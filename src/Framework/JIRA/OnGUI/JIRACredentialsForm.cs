/*
 * Base for credential input panels: it keeps a username, seeded from PlayerPrefs and saved back by
 * PersistUsername, and a password in a static field, so all forms share it and it outlives any one
 * form. Subclasses draw the fields in OnGUI. Update caches IsUserValid, and IsFormFilledOut reads
 * that cached value, so validity only changes after Update runs.
 */
using UnityEngine;

namespace LanleVan.Framework.JIRA.OnGUI
{
    public abstract class JIRACredentialsForm
    {
        public const string JIRA_USER_NAME = "JiraUserName";

        static string _pass = string.Empty;
        bool       _userIsValid;
        string     _user;

        public JIRACredentialsForm()
        {
            _user     = PlayerPrefs.GetString(JIRA_USER_NAME) ?? string.Empty;
            _userIsValid = true;
            UsernameErrorMessage = "< BAD USERNAME";
        }
        
        public JIRACredentials Credentials {
            get {
                // Both parts are trimmed only here, so the fields themselves keep whatever spacing
                // the user typed.
                return new JIRACredentials(_user.Trim(), _pass.Trim());
            }
        }

        public string Username {
            get {
                return _user;
            }
            protected set {
                _user = value;
            }
        }

        public string UsernameErrorMessage { get; set; }

        protected static string Password {
            set {
                _pass = value;
            }

            get {
                return _pass;
            }
        }

        public abstract void OnGUI();

        public virtual void Update()
        {
            _userIsValid = IsUserValid();
        }

        /// <summary>
        /// The editor gets compact sizes (field height 20, spacing 5) and builds get larger ones
        /// (40 and 20).
        /// </summary>
        protected float FieldHeight
        {
            get {
                return Application.isEditor ? 20 : 40;
            }
        }

        protected float ControlSpacing
        {
            get {
                return Application.isEditor ? 5 : 20;
            }
        }

        protected virtual bool IsUserValid()
        {
            return true;
        }

        public void PersistUsername()
        {
            PlayerPrefs.SetString(JIRA_USER_NAME, Username);
        }
        
        public virtual bool IsFormFilledOut()
        {
            return !string.IsNullOrEmpty(_user) && !string.IsNullOrEmpty(_pass) && _userIsValid;
        }
    }
}
