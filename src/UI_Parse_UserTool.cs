/*
 * Drives an account panel for a Parse user: it fills two input fields from the current user and
 * from PlayerPrefs, and one loginStatus value decides both the layout and what each button does.
 * Button handlers switch on loginStatus and either change mode and redraw through
 * LoginStatusUISet, or call Tool_Parse with a callback that shows a message and then restores a
 * steady state. While a request or delay runs, loginStatus is wait, which none of the status
 * switches handle, so clicks and Close are ignored. AccountInitialSet must run before the panel
 * shows so the fields match the account.
 */
using UnityEngine;
using System.Collections;
using Parse;
using UnityEngine.UI;
using System;

public class UI_Parse_UserTool : MonoBehaviour
{
    enum Status
    {
        /// <summary>
        /// wait is a busy state with no layout of its own; LoginStatusUISet leaves the panel
        /// unchanged while it is set.
        /// </summary>
        wait = 0,
        LoginOK =1,
        NoLogin=2,
        SigningUp=3,
        AlterPassword =4,
        AlterName =5,
    }

    static UI_Parse_UserTool instance;

    [SerializeField] Status loginStatus = Status.NoLogin;

    /// <summary>
    /// Awake sets the instance directly, and the search only covers access before that Awake has
    /// run.
    /// </summary>
    public static UI_Parse_UserTool Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UI_Parse_UserTool>();
            }
            return instance;
        }
    }
    private void Awake()
    {
        instance = this;
    }
    public Tool_iTween ToolObj;
    public InputField nameInputField;
    public InputField pwInputField;
    public UIButton AccountSetBtn;
    public UIButton PWSetBtn;
    public UIButton RegisteredBtn;
    public Text RegisteredText;
    public Transform LoginBtn;
    public Text LoginText;

    /// <summary>
    /// A signed-in user takes the username from Parse, and a signed-out one takes it from the saved
    /// name; both take the saved password. This also clears any wait status left behind by a
    /// request or by closing.
    /// </summary>
    void AccountInitialSet()
    {
        if (ParseUser.CurrentUser != null)
        {
            nameInputField.text = ParseUser.CurrentUser.Username;
            pwInputField.text = PlayerPrefs.GetString("ParseUser_Password", string.Empty);
            loginStatus = Status.LoginOK;
        }
        else
        {
            nameInputField.text = PlayerPrefs.GetString("ParseUser_name", string.Empty);
            pwInputField.text = PlayerPrefs.GetString("ParseUser_Password", string.Empty);
            loginStatus = Status.NoLogin;
        }
        LoginStatusUISet();
    }

    /// <summary>
    /// Only the LoginOK layout shows the account and password buttons, hides the register button
    /// and sets LoginBtn's x to 0; every other layout sets it to -10. The two alter modes unlock
    /// just the field being changed and reuse the register button as a way back.
    /// </summary>
    void LoginStatusUISet()
    {

        switch (loginStatus)
        {

            case Status.AlterName:
                nameInputField.interactable = true;
                pwInputField.interactable = false; 
                AccountSetBtn.gameObject.SetActive(false);
                PWSetBtn.gameObject.SetActive(false);
                RegisteredBtn.gameObject.SetActive(true);
                RegisteredText.text = DialogDate.GetProcessDates(9, 6);
                LoginBtn.localPosition = new Vector3(-10, LoginBtn.localPosition.y,0f);
                LoginText.text = DialogDate.GetProcessDates(9, 2);
                break;
            case Status.AlterPassword:
                nameInputField.interactable = false;
                pwInputField.interactable = true;
                AccountSetBtn.gameObject.SetActive(false);
                PWSetBtn.gameObject.SetActive(false);
                RegisteredBtn.gameObject.SetActive(true);
                RegisteredText.text = DialogDate.GetProcessDates(9, 6);
                LoginBtn.localPosition = new Vector3(-10, LoginBtn.localPosition.y, 0f);
                LoginText.text = DialogDate.GetProcessDates(9, 2);
                break;
            case Status.LoginOK:
                // This reads CurrentUser, so LoginOK is only usable while a Parse user is signed
                // in.
                nameInputField.text = ParseUser.CurrentUser.Username;
                pwInputField.text = PlayerPrefs.GetString("ParseUser_Password", string.Empty);
                nameInputField.interactable = false;
                pwInputField.interactable = false;
                AccountSetBtn.gameObject.SetActive(true);
                PWSetBtn.gameObject.SetActive(true);
                RegisteredBtn.gameObject.SetActive(false);
                RegisteredText.text = DialogDate.GetProcessDates(9, 5);
                LoginBtn.localPosition = new Vector3(0, LoginBtn.localPosition.y, 0f);
                LoginText.text = DialogDate.GetProcessDates(9, 4);
                break;

            case Status.NoLogin:
                nameInputField.interactable = true;
                pwInputField.interactable = true;
                AccountSetBtn.gameObject.SetActive(false);
                PWSetBtn.gameObject.SetActive(false);
                RegisteredBtn.gameObject.SetActive(true);
                RegisteredText.text = DialogDate.GetProcessDates(9, 5);
                LoginBtn.localPosition = new Vector3(-10, LoginBtn.localPosition.y, 0f);
                LoginText.text = DialogDate.GetProcessDates(9, 3);
                break;
            case Status.SigningUp:
                nameInputField.interactable = true;
                pwInputField.interactable = true;
                AccountSetBtn.gameObject.SetActive(false);
                PWSetBtn.gameObject.SetActive(false);
                RegisteredBtn.gameObject.SetActive(true);
                RegisteredText.text = DialogDate.GetProcessDates(9, 5);
                LoginBtn.localPosition = new Vector3(-10, LoginBtn.localPosition.y, 0f);
                LoginText.text = DialogDate.GetProcessDates(9, 3);
                break;
        }
    }

    #region LoggingIn
    /// <summary>
    /// The main button's action depends on the mode: log out when signed in, log in when signed
    /// out, or submit the pending name or password change; wait and SigningUp do nothing here.
    /// </summary>
    public void OnLoggingIn()
    {
        ComSEPlayer.Instance.Play_Click();
        switch (loginStatus)
        {
            case Status.LoginOK:
                LogOut();
                break;
            case Status.NoLogin:
                LoggingIn();
                break;
            case Status.AlterPassword:
                PasswordSet();
                break;
            case Status.AlterName:
                AccountNameSet();
                break;
        }
    }


    /// <summary>
    /// In the alter modes this button works as cancel and returns to the signed-in layout without
    /// saving.
    /// </summary>
    public void OnSigningUp()
    {
        ComSEPlayer.Instance.Play_Click();
        switch (loginStatus)
        {
            
            case Status.NoLogin:
            case Status.SigningUp:
                SigningUp();
                break;
            case Status.AlterPassword:
            case Status.AlterName:
                loginStatus = Status.LoginOK;
                LoginStatusUISet();
                break;

        }
    }

    void LoggingIn()
    {
        string Name = nameInputField.text;
        string PW = pwInputField.text;

        // Each field needs at least two characters. Shorter input only shows a message and leaves
        // the status as it was.
        if (Name.Length > 1 && PW.Length > 1)
        {
            // Setting wait before the request blocks a second login while the first is running.
            loginStatus = Status.wait;
            Tool_Parse.Instance.LoggingIn(Name, PW,
            t =>
            {
                switch (t)
                {
                    case 0:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 7), 1f));
                        break;
                    case 1:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 8), 1f));
                        AccountInitialSet();
                        break;
                    case -1:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1f));
                        break;
                    case -2:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(3, 16), 1f));
                        break;
                }
                // This runs after every result, so the fields and status are rebuilt from whatever
                // user state Parse now holds; on success it runs a second time after the call
                // above.
                AccountInitialSet();
            }
            );
        }
        else
        {
            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 11), 1f));
        }


    }
    #endregion

    #region SigningUp
    void SigningUp()
    {
        string Name = nameInputField.text;
        string PW = pwInputField.text;

        
        // Signing up needs at least four characters in each field, which is stricter than logging
        // in.
        if (Name.Length > 3 && PW.Length > 3)
        {
            loginStatus = Status.wait;
            Tool_Parse.Instance.SigningUp(Name, PW,
            t =>
            {
                switch (t)
                {
                    case 0:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 9), 1f));
                        break;
                    case 1:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 10), 1f));
                        AccountInitialSet();
                        break;
                    case -1:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1f));
                        break;
                    case -2:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(3, 16), 1f));
                        break;
                }
                AccountInitialSet();
            }
            );
        }
        else
        {
            // The name is checked first, so when both fields are too short only the name message
            // shows.
            if (Name.Length <= 3) StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 11), 1f));
            else StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 12), 1f));
        }


    }
    #endregion

    #region AccoountSet
    /// <summary>
    /// Toggles name editing: the name field is interactable only in AlterName, so a press there
    /// returns to LoginOK and a press in LoginOK enters AlterName.
    /// </summary>
    public void OnAccountSet()
    {
        ComSEPlayer.Instance.Play_Click();
        switch (loginStatus)
        {
            case Status.LoginOK:
            case Status.AlterName:
                if (nameInputField.interactable == true)
                {
                    loginStatus = Status.LoginOK;
                }
                else
                {
                    loginStatus = Status.AlterName;
                }
                LoginStatusUISet();
                break;
        }
    }

    void AccountNameSet()
    {
        // Submitting the saved name again counts as done and skips the server.
        if (nameInputField.text.Length > 0 && nameInputField.text == PlayerPrefs.GetString("ParseUser_name", string.Empty))
        {
            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 13), 1f));
            StartCoroutine(SwitchLoginStatus(Status.LoginOK));
        }
        else if (nameInputField.text.Length > 3)
        {
            // A new name needs at least four characters and is first looked up; in this code only
            // a lookup result of 0 goes on to SetName.
            loginStatus = Status.wait;
            Tool_Parse.Instance.QueryUserName(nameInputField.text,
                r=>
                {
                    switch (r)
                    {
                        case 0:
                            Tool_Parse.Instance.SetName(nameInputField.text,
                                t =>
                                {
                                    switch (t)
                                    {
                                        case 1:
                                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 13), 1f));
                                            break;
                                        case -1:
                                        case 0:
                                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1f));
                                            break;
                                        case -2:
                                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(3, 16), 1f));
                                            break;
                                        case -3:
                                            // The _N1 suffix is appended to the message text for
                                            // result -3, which tells it apart from the password
                                            // case.
                                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 14)+"_N1", 1f));
                                            break;
                                    }
                                }
                            );
                            break;
                        case 1:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 15), 1f));
                            break;
                        case -1:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1f));
                            break;
                    }

                    // This starts as soon as the lookup answers, so the panel goes back to LoginOK
                    // after 0.5 s whether or not SetName has replied yet.
                    StartCoroutine(SwitchLoginStatus(Status.LoginOK));
                }
            );
        }
        else
        {
            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 11), 1f));
        }
    }
    #endregion

    #region PasswordSet
    /// <summary>
    /// Same toggle as OnAccountSet, using the password field's interactable state to tell
    /// AlterPassword from LoginOK.
    /// </summary>
    public void OnPasswordSet()
    {
        ComSEPlayer.Instance.Play_Click();
        switch (loginStatus)
        {
            case Status.LoginOK:
            case Status.AlterPassword:
                if (pwInputField.interactable == true)
                {
                    loginStatus = Status.LoginOK;
                }
                else
                {
                    loginStatus = Status.AlterPassword;
                }

                LoginStatusUISet();
                break;
        }
    }

    void PasswordSet()
    {
        // Entering the stored password again is treated as no change and needs no request.
        if (pwInputField.text.Length > 0 && pwInputField.text == PlayerPrefs.GetString("ParseUser_Password", string.Empty))
        {
            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 13), 1f));
            StartCoroutine(SwitchLoginStatus(Status.LoginOK));
        }
        else if (pwInputField.text.Length > 3)
        {
            loginStatus = Status.wait;
            Tool_Parse.Instance.SetPassword(pwInputField.text,
                t =>
                {
                    switch (t)
                    {
                        case 1:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 13), 1f));
                            break;
                        case -1:
                        case 0:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1f));
                            break;
                        case -2:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(3, 16), 1f));
                            break;
                        case -3:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 14)+"_Pw1", 1f));
                            break;
                    }

                    // The status comes back after the result message starts, for every result
                    // code.
                    StartCoroutine(SwitchLoginStatus(Status.LoginOK));
                }
            );
        }
        else
        {           
             StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 12), 1f));
        }
    }
    #endregion


    #region LogOut
    /// <summary>
    /// The panel is rebuilt from whatever user state remains after Tool_Parse's logout.
    /// </summary>
    void LogOut()
    {
        Tool_Parse.Instance.LogOut();
        AccountInitialSet();
    }
    #endregion


    #region ConstantFunction

    /// <summary>
    /// Holding wait for 0.5 s ignores clicks while a result message is up, then applies the target
    /// mode and redraws.
    /// </summary>
    IEnumerator SwitchLoginStatus(Status ToStatus)
    {
        loginStatus = Status.wait;
        yield return new WaitForSeconds(0.5f);
        loginStatus = ToStatus;
        LoginStatusUISet();
    }

    #endregion
    #region ShowToggle

    public void OnShowPWToggle(Toggle PWTg)
    {
        if (PWTg.isOn)
        {
            pwInputField.contentType = InputField.ContentType.Standard;
        }
        else
        {
            pwInputField.contentType = InputField.ContentType.Password;
        }
        // Without this refresh the text already typed keeps its old masked or plain display until
        // it is edited.
        pwInputField.ForceLabelUpdate();

    }
#endregion

#region Update and FuncStart
    private void Update()
    {
        // Editor-only shortcut; it is skipped while either field has focus, so typing a D into a
        // field does not trigger it.
        if (Application.isEditor && Input.GetKeyDown(KeyCode.D) && !nameInputField.isFocused && !pwInputField.isFocused)
        {
            Tool_Parse.Instance.ParseUserClear();
        }
    }
    private void Start()
    {
        
    }
    #endregion

    #region Show and Close
    /// <summary>
    /// This overload leaves CloseEvent as it was, so a callback from an earlier Show(Action) still
    /// fires on close.
    /// </summary>
    public void Show()
    {
        ComSEPlayer.Instance.Play_Click();
        AccountInitialSet();
        ToolObj.gameObject.SetActive(true);
    }

    /// <summary>
    /// NonSerialized keeps the callback out of the inspector and scene data; it is set only at run
    /// time.
    /// </summary>
    [NonSerialized] public Action CloseEvent;

    public void Show(Action closeEvent)
    {
        ComSEPlayer.Instance.Play_Click();
        CloseEvent = closeEvent;
        AccountInitialSet();
        ToolObj.gameObject.SetActive(true);
    }
    public void Close()
    {
        ComSEPlayer.Instance.Play_Click();
        // A close request during a pending request or status delay is dropped.
        if (loginStatus != Status.wait) StartCoroutine(_Close());
    }

    IEnumerator _Close()
    {
        // The status stays wait after closing, and only the AccountInitialSet call inside Show
        // clears it.
        loginStatus = Status.wait;
        ToolObj.ColorOut(0.3f);
        // The wait is 0.2 s longer than the fade, so the fade has finished before CloseEvent runs.
        yield return new WaitForSeconds(0.5f);
        CloseEvent?.Invoke();
    }
    #endregion
}
