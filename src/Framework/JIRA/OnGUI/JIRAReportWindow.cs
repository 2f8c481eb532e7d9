/*
 * Hosts an IMGUI window for filing a JIRA issue from the running game. A GUIWindow component calls
 * DrawDebugWindow to draw the credentials, type and priority grids, text fields, screenshot and
 * submit controls. Submitting starts SendJIRAIssue, which builds the issue through CreateIssue,
 * posts it, and uploads the screenshot and subclass attachments if the issue was created. The
 * coroutine and the drawing code share _uploadState and _isBusy, which decide what is enabled and
 * what the button says.
 */
using System.IO;
using LanleVan.Framework.IO;
using LanleVan.Framework.JIRA.Issue;
using LanleVan.Framework.OnGUI;
using System.Collections;
using System.Collections.Generic;
using LanleVan.Framework.Extensions;
using UnityEngine;

namespace LanleVan.Framework.JIRA.OnGUI
{
    public abstract class JIRAReportWindow : MonoBehaviour
    {
        protected const string GAME_OBJECT_NAME = "BugWindow";
        const string GAME_ISSUE_LABEL = "FromGame";
        const string SCREENSHOT_NAME = "screenshot.png";
        /// <summary>
        /// Integer division runs first: at 1920x1080 the width is 1920/3*2 = 1280 and the height is
        /// 1080/5*4 = 864. _thirdWindow is 1280/3f ≈ 426.7, the width of each third of the submit
        /// row.
        /// </summary>
        readonly int _windowWidth = Screen.width / 3 * 2;
        readonly int _windowHeight = Screen.height / 5 * 4;
        readonly float _thirdWindow = Screen.width / 3 * 2 / 3f;
        string _summary = string.Empty;
        string _description = string.Empty;
        /// <summary>
        /// Empty means no screenshot has been taken; ScreenshotTaken and the path label both test
        /// for this.
        /// </summary>
        string _screenShotPath = string.Empty;
		Vector2 _windowScroll = Vector2.zero;
        GUIWindow _guiWindow;
        JIRACredentialsForm _credentialsForm;
        JIRAIssueResult _result;
        JIRARequest<JIRAIssueResult> _request;
        /// <summary>
        /// True from the submit click until ResetReportWindow; while it is true the form's controls
        /// are disabled.
        /// </summary>
        bool _isBusy;
        int _issueTypeIndex;
        string[] _issueTypeArray;

        int _priorityIndex;
        string[] _priorityArray;

        /// <summary>
        /// Goes from Idle to SendingIssue on submit, then to SendingAttachments if the issue was
        /// created, and ends at DoneSending on success or Idle on failure. DoneSending goes back to
        /// Idle when the result button is clicked.
        /// </summary>
        JIRAUploadState _uploadState;

        protected enum JIRAUploadState
        {
            Idle,
            SendingIssue,
            SendingAttachments,
            DoneSending
        }

        protected abstract string Project { get; }

        /// <summary>
        /// Centres the window horizontally: on a 1920 wide screen x = 960 - 640 = 320. The default
        /// form is installed last, so a subclass must call SetCredentialsForm after base.Awake for
        /// its own form to stick.
        /// </summary>
        protected virtual void Awake()
        {
            _guiWindow = AddWindowComponent();
            _guiWindow.Init(
                    "Report an issue to JIRA",
                    new Rect(Screen.width / 2.0f - _windowWidth / 2, 10, _windowWidth, _windowHeight),
                    DrawDebugWindow,
                    null,
                    Close);

            SetCredentialsForm(new DefaultJIRACredentialsForm());
        }

        protected void SetCredentialsForm(JIRACredentialsForm form)
        {
            _credentialsForm = form;
        }

        protected virtual GUIWindow AddWindowComponent()
        {
            return gameObject.AddComponent<GUIWindow>();
        }

        /// <summary>
        /// Called before the JIRA request is made. Use this to document events, save files, etc.
        /// </summary>
        protected virtual void BeforeSend()
        {

        }

        /// <summary>
        /// Called after the report window is closed, but before the screen grab. Use this to do extra cleanup for screen grabbing, if required.
        /// </summary>
        protected virtual void BeforeScreenshot()
        {

        }

        /// <summary>
        /// The result is appended to the description on send. IsFormFilledOut also calls this on
        /// every GUI pass while the description is empty, so a non-empty return makes the
        /// description optional.
        /// </summary>
        protected virtual string AppendToDescription()
        {
            Debug.LogWarning("JIRA Report Window: AppendToDescription not implemented.");
            return string.Empty;
        }

        /// <summary>
        /// Use this to gather files created in BeforeSend, and attach them to the bug. Use JIRAAttachmentRequest
        /// to upload files (like those created in BeforeSend).
        /// </summary>
        protected virtual IEnumerator UploadAttachments(JIRACredentials creds, string bugId)
        {
            yield return null;
        }

        /// <summary>
        /// Use this to add labels, assignees, etc
        /// </summary>
        protected virtual JIRAIssueData CreateIssue()
        {
            // The selected grid entries are parsed back into enum values by name, and the assignee
            // is the username typed into the form.
            JIRAIssueData data = new JIRAIssueData
            {
                Summary = _summary,
                Description = _description,
                Priority = EnumFromString<IssuePriority>(_priorityArray, _priorityIndex),
                IssueType = EnumFromString<IssueType>(_issueTypeArray, _issueTypeIndex),
                Assignee = _credentialsForm.Username,
                Project = Project
            };

            data.AddLabel(GAME_ISSUE_LABEL);
            data.ApplyPlatformData();
            return data;
        }

        void Update()
        {
            _credentialsForm.Update();
        }

        /// <summary>
        /// Runs the whole submission. It saves the username, gives BeforeSend a frame, builds and
        /// posts the issue, uploads files only if an issue was created, and reaches
        /// ResetReportWindow on both branches.
        /// </summary>
        IEnumerator SendJIRAIssue()
        {
            // Save username, in case of failure to send
            _credentialsForm.PersistUsername();
            BeforeSend();
            yield return null;
            JIRAIssueData issueData = CreateIssue();
            issueData.Description += AppendToDescription();
            JIRACredentials creds = _credentialsForm.Credentials;
            _request = JIRARequestFactory.IssueRequest(issueData, creds);

            // PostAsCoroutine sets the request's Result before it ends, so reading Result after
            // this wait does not hit its not-completed exception.
            yield return StartCoroutine(_request.PostAsCoroutine());
            _result = _request.Result;

            if (_result.Success)
            {
                _uploadState = JIRAUploadState.SendingAttachments;
                // The screenshot is uploaded first and the subclass attachments after it, one
                // after the other, both using the new issue's bug id.
                yield return StartCoroutine(UploadScreenshot(creds, _result.BugId));
                yield return StartCoroutine(UploadAttachments(creds, _result.BugId));
            }
            else
            {
                Debug.LogError("Skipping attachment upload, no JIRA issue created.");
                yield return null;
            }

            ResetReportWindow();
        }

        IEnumerator UploadScreenshot(JIRACredentials creds, string bugId)
        {
            if(ScreenshotTaken())
            {
               JIRAAttachmentRequest ar = new JIRAAttachmentRequest(bugId, creds);
               yield return StartCoroutine(ar.PostImageAttachment(_screenShotPath, SCREENSHOT_NAME));
               // The path is cleared after the upload so the same screenshot is not attached to
               // the next issue.
               _screenShotPath = string.Empty;
            }

            yield return null;
        }

        /// <summary>
        /// On success the state becomes DoneSending, which disables input until the result button
        /// is clicked; on failure it returns to Idle so the form can be resent at once.
        /// </summary>
        void ResetReportWindow()
        {
            _isBusy = false;
            _uploadState = _result.Success ? JIRAUploadState.DoneSending : JIRAUploadState.Idle;
        }

        /// <summary>
        /// Collapses the window and yields a frame so the window is not in the shot;
        /// BeforeScreenshot runs first to let subclasses hide other things.
        /// </summary>
        IEnumerator CaptureScreenshot()
        {
            _guiWindow.isCollapsed = true;
            BeforeScreenshot();
            yield return null;

            _screenShotPath = SCREENSHOT_NAME;
            // In the editor the path is absolute under persistentDataPath. Elsewhere only the file
            // name is passed to CaptureScreenshot and is joined with persistentDataPath
            // afterwards, so the stored path names a file under persistentDataPath in both cases.
            if (Application.isEditor)
            {
                _screenShotPath = Path.Combine(Application.persistentDataPath, SCREENSHOT_NAME);
            }

            if (File.Exists(_screenShotPath))
            {
                File.Delete(_screenShotPath);
            }

            Application.CaptureScreenshot(_screenShotPath);
            yield return null;

            if (!Application.isEditor)
            {
                _screenShotPath = Path.Combine(Application.persistentDataPath, _screenShotPath);
            }

            _guiWindow.isCollapsed = false;
            yield break;
        }

        /// <summary>
        /// Input is fully disabled while DoneSending and otherwise only while busy. GUI.enabled is
        /// set to !_isBusy again before the result label, and that is true after a successful send,
        /// so the result button stays clickable while the form is greyed out.
        /// </summary>
        void DrawDebugWindow(bool expanded, Rect innerRect)
        {
            if (expanded)
            {
                if (WaitingForUser())
                {
                    GUI.enabled = false;
                }
                else
                {
                    GUI.enabled = !_isBusy;
                }

				_windowScroll = GUILayout.BeginScrollView(_windowScroll, false, false,
														GUIStyle.none, GUI.skin.verticalScrollbar, GUI.skin.box);

                DrawCredentialFields();
                DrawIssueTypeSelectors();
                DrawBugExplanationFields();
                DrawCaptureScreenshot();
                DrawSubmitButton();
                DrawWarningLabel();

                GUI.enabled = !_isBusy;
                DrawResultLabel();
                GUILayout.EndScrollView();
            }
        }

        void DrawCredentialFields()
        {
            _credentialsForm.OnGUI();
        }

        /// <summary>
        /// Validation runs first so both name arrays exist and both indexes are in range before the
        /// grids use them; issue types are laid out three per row and priorities six per row.
        /// </summary>
        void DrawIssueTypeSelectors()
        {
            // Issue/Priority buttons
            ValidateOptionButtons();
            GUILayout.BeginHorizontal();
            _issueTypeIndex = GUILayout.SelectionGrid(_issueTypeIndex, _issueTypeArray, 3);
            GUILayout.Space(EdgePadding);
            GUILayout.EndHorizontal();
            GUILayout.Space(5);

            GUILayout.BeginHorizontal();
            _priorityIndex = GUILayout.SelectionGrid(_priorityIndex, _priorityArray, 6);
            GUILayout.Space(EdgePadding);
            GUILayout.EndHorizontal();
            GUILayout.Space(ControlSpacing);
        }

        void DrawBugExplanationFields()
        {
            // Summary
            GUILayout.BeginHorizontal();
            GUILayout.Label("Issue Title", GUILayout.Width(150));
            _summary = GUILayout.TextField(_summary, GUILayout.Height(FieldHeight));
            GUILayout.Space(EdgePadding);
            GUILayout.EndHorizontal();
            GUILayout.Space(ControlSpacing);

            GUILayout.Label("Detailed Description (Optional)");
            GUILayout.BeginHorizontal();
            float textAreaHeight = Application.isEditor ? 200 : 400;
            _description = GUILayout.TextArea(_description, GUILayout.Height(textAreaHeight));
            GUILayout.Space(EdgePadding);
            GUILayout.EndHorizontal();
        }

        void DrawCaptureScreenshot()
        {
            // Take Screenshot button
            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Grab Screenshot"))
            {
                StartCoroutine(CaptureScreenshot());
            }

            GUILayout.Space(10);

            string path = string.IsNullOrEmpty(_screenShotPath) ? "No screenshot" : _screenShotPath;
            GUILayout.Label(path);

            GUILayout.Space(10);

            GUILayout.EndHorizontal();
            GUILayout.Space(ControlSpacing);
        }

        void DrawSubmitButton()
        {
            // SEND!
            GUILayout.BeginHorizontal();
            // The spacer, the button and a second spacer each take a third of the window width,
            // which centres the button.
            GUILayout.Space(_thirdWindow);
            // The button is enabled only when no result is waiting, the form is complete and
            // nothing is sending; GUI.enabled is then set back to true for the rest of the row.
            GUI.enabled = !WaitingForUser() && (IsFormFilledOut() && !_isBusy);
            if (GUILayout.Button(StateBasedButtonText, GUILayout.Width(_thirdWindow)))
            {
                // The busy flag and state are set before the coroutine starts, so the next GUI
                // pass disables the button and a second click cannot start another send.
                _isBusy = true;
                _uploadState = JIRAUploadState.SendingIssue;
                StartCoroutine(SendJIRAIssue());
            }
            GUI.enabled = true;
            GUILayout.Space(_thirdWindow);
            GUILayout.EndHorizontal();
        }

        void DrawWarningLabel()
        {
            // Warning for empty fields
            string warningText = !IsFormFilledOut() ? "Fill out all fields correctly and hit send!" : string.Empty;
            GUI.color = Color.yellow;
            GUILayout.Label(warningText);
            GUI.color = Color.white;
        }

        /// <summary>
        /// On success the message becomes a button that clears the summary, description and result
        /// and returns to Idle; the credentials are kept. On failure the message is shown in red.
        /// </summary>
        void DrawResultLabel()
        {
            // Result Message
            if (_result != null)
            {
                if (_result.Success)
                {
                    GUI.color = Color.green;

                    string click = Application.isEditor ? "Click" : "Tap";
                    string resultText = string.Format("{0}. {1} to enter another issue.", _result.Message, click);

                    if (GUILayout.Button(resultText))
                    {
                        _summary = string.Empty;
                        _description = string.Empty;
                        _result = null;
                        _uploadState = JIRAUploadState.Idle;
                    }
                }
                else
                {
                    GUI.color = Color.red;
                    GUILayout.Label(_result.Message);
                }

                GUI.color = Color.white;
            }
            else
            {
                GUILayout.Label(string.Empty);
            }
        }

        float FieldHeight
        {
            get { return Application.isEditor ? 20 : 40; }
        }

        float ControlSpacing
        {
            get { return Application.isEditor ? 5 : 20; }
        }

        float EdgePadding
        {
            get { return 30; }
        }

        /// <summary>
        /// DoneSending has no case of its own and shows "Send", but the button is disabled in that
        /// state.
        /// </summary>
        string StateBasedButtonText
        {
            get
            {
                switch (_uploadState)
                {
                    case JIRAUploadState.Idle: return "Send";
                    case JIRAUploadState.SendingIssue: return "Creating issue...";
                    case JIRAUploadState.SendingAttachments: return "Uploading attachments...";
                    default: return "Send";
                }
            }
        }

        /// <summary>
        /// The description may stay empty only if AppendToDescription returns non-empty text.
        /// </summary>
        bool IsFormFilledOut()
        {
            return _credentialsForm.IsFormFilledOut() &&
                   !string.IsNullOrEmpty(_summary) &&
                   (!string.IsNullOrEmpty(_description) || !string.IsNullOrEmpty(AppendToDescription()));
        }

        bool WaitingForUser()
        {
            return JIRAUploadState.DoneSending == _uploadState;
        }

        /// <summary>
        /// Builds the name arrays on first use and clamps each index to the last entry; for
        /// example, an index of 7 with 5 priorities becomes 4.
        /// </summary>
        void ValidateOptionButtons()
        {
            TryInitIssueTypeArray();
            TryInitPriorityArray();
            if (_issueTypeIndex >= _issueTypeArray.Length)
            {
                _issueTypeIndex = _issueTypeArray.Length - 1;
            }

            if (_priorityIndex >= _priorityArray.Length)
            {
                _priorityIndex = _priorityArray.Length - 1;
            }
        }

        /// <summary>
        /// Built once and holds the ToString name of each IssueType value, in Enum.GetValues order.
        /// </summary>
        void TryInitIssueTypeArray()
        {
            if (_issueTypeArray != null)
            {
                return;
            }

            List<string> types = new List<string>();
            IssueType[] typeValues = (IssueType[])System.Enum.GetValues(typeof (IssueType));
            foreach (IssueType t in typeValues)
            {
                types.Add(t.ToString());
            }

            _issueTypeArray = types.ToArray();
        }

        void TryInitPriorityArray()
        {
            if (_priorityArray != null)
            {
                return;
            }

            List<string> types = new List<string>();
            IssuePriority[] typeValues = (IssuePriority[])System.Enum.GetValues(typeof(IssuePriority));
            foreach (IssuePriority t in typeValues)
            {
                types.Add(t.ToString()); 
            }

            _priorityArray = types.ToArray();
        }

        /// <summary>
        /// Relies on the arrays holding enum names, so Enum.Parse maps the selected string back to
        /// its value.
        /// </summary>
        TEnum EnumFromString<TEnum>(string[] arr, int idx)
        {
            return (TEnum)System.Enum.Parse(typeof(TEnum), arr[idx]);
        }

        bool ScreenshotTaken() { return !string.IsNullOrEmpty(_screenShotPath);}

        /// <summary>
        /// Destroys the GameObject found under GAME_OBJECT_NAME, as DefaultJiraReportWindow.Toggle
        /// does; when that is this window's object, its GUIWindow goes with it.
        /// </summary>
        void Close()
        {
            GameObject debugObj = GameObject.Find(GAME_OBJECT_NAME);
            if(debugObj != null)
            {
                Destroy(debugObj);
            }
        }
    }
}
