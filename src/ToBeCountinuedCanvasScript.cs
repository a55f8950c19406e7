/*
 * Runs a popup that asks for an email address for updates. It localizes its texts, hides itself,
 * pops in after half a second, and keeps Send disabled until the typed address matches a shared
 * regex. Sending shows a spinning indicator, starts a server coroutine and waits for a bool result
 * event. The result then replaces the input line with a result line and its buttons. Closing plays
 * a pop-out, reports time on screen, and half a second later destroys the popup and returns to the
 * main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class ToBeCountinuedCanvasScript : PopupBaseScript {

    /// <summary>
    /// Built once for the type and shared by every popup instance.
    /// </summary>
    private static Regex ValidEmailRegex = CreateValidEmailRegex();

    private Text mEmailText;
    private Button mSendButton;

    private GameObject mSpinnerContainerImage;
    private Image mSpinnerImage;

    private GameObject mSentResultLine;
    private GameObject mSentResultButtons;
    private GameObject mEmailLine;
    private GameObject mTryAgainButton;


    private InputField mEmailInputField;

    private Image mResultImage;
    private Text mEmailSentResultText;

    private bool mEmailSent = false;

    // Use this for initialization
    void Start () {

        GeneralUtilsScript.ReplaceLocalizedText ("ToBeContinuedText", LangScript.getString("TO_BE_CONTINUE__TEXT"));
        GeneralUtilsScript.ReplaceLocalizedText ("GetEmailUpdateText", LangScript.getString("TO_BE_CONTINUE__GET_UPDATES"));
        GeneralUtilsScript.ReplaceLocalizedText ("SendButtonText", LangScript.getString("TO_BE_CONTINUE__SEND"));
        GeneralUtilsScript.ReplaceLocalizedText ("TryAgainButtonText", LangScript.getString("TO_BE_CONTINUE__TRY_AGAIN"));
        GeneralUtilsScript.ReplaceLocalizedText ("MainMenuButtonText", LangScript.getString("TO_BE_CONTINUE__MAIN_MENU"));
      
        mEmailText = GameObject.Find ("EmailText").GetComponent<Text>();

        mSendButton = GameObject.Find ("SendButton").GetComponent<Button>();
        mSendButton.interactable = false;

        mSpinnerContainerImage = GameObject.Find("SpinnerContainerImage");
        mSpinnerImage = GameObject.Find("SpinnerImage").GetComponent<Image>();
        mSpinnerImage.enabled = false;

        mEmailInputField = GameObject.Find ("EmailInputField").GetComponent<InputField>();

        mTryAgainButton = GameObject.Find ("TryAgainButton");

        mSentResultLine = GameObject.Find ("SentResultLine");
        mResultImage = mSentResultLine.GetComponentInChildren<Image> ();
        mEmailSentResultText = mSentResultLine.GetComponentInChildren<Text> ();
        mSentResultLine.SetActive (false);

        mSentResultButtons = GameObject.Find ("SentResultButtons");
        mSentResultButtons.SetActive (false);

        mEmailLine = GameObject.Find ("EmailLine");

        // Hidden right after setup; ShowMe reactivates it and plays the pop-in.
        gameObject.SetActive (false);
        Invoke("ShowMe", 0.5f);

        Singleton<AnalyticsUtils>.Instance.SendScreenEvent(gameObject.name);

		mPopupStartTime = Time.time;
    }

    private void ShowMe () {
        gameObject.SetActive (true);
        GetComponent<Animator>().Play("ToBeContinuesPopInAnimation");
        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);

    }

    private void ClosePopup()
    {
        GetComponent<Animator>().Play("ToBeContinuesPopOutAnimation");

        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
        Invoke("DestroyMe", 0.5f);

		// Elapsed time is cast to long, so 7.9 s on screen reports 7.
		Singleton<AnalyticsUtils>.Instance.SendScreenTiming(gameObject.name, (long)(Time.time - mPopupStartTime));
    }

    private void DestroyMe () {
        Destroy (this.gameObject);
        Singleton<ScreensManager>.Instance.GoToMainMenu();
    }

    void Update () {
        if (mSpinnerImage.enabled)
        {
            // Spins at 100 degrees per second only while the spinner image is enabled, which is
            // while a send waits for its result.
            mSpinnerImage.transform.Rotate(Vector3.forward, 100f*Time.deltaTime);
        }
    }

    private void OnEmailInputValueChange() {
        // Re-checked on every change, so deleting a character can disable Send again.
        mSendButton.interactable = EmailIsValid(mEmailInputField.text);

    }

    private void OnSendEmail ()
    {
        mSpinnerImage.enabled = true;
        mSendButton.interactable = false;

        Singleton<AudioManager>.Instance.PlayGeneralSound (AudioManager.Sound_general_button_click);

        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__SEND_EMAIL);

        // Subscribed before the send coroutine starts and removed in OnServerEmailSentResult, so
        // each send handles one result.
        Singleton<EventManagerScript>.Instance.StartListening("event__serverTransactionFinished", this.OnServerEmailSentResult);

        StartCoroutine (Singleton<ServerUtilsScript>.Instance.SendEmailAddressToServer(mEmailInputField.text));
    }

    private void OnServerEmailSentResult (object obj)
    {
        Singleton<EventManagerScript>.Instance.StopListening("event__serverTransactionFinished", this.OnServerEmailSentResult);

        // The payload is cast straight to bool, so any other payload type throws here.
        mEmailSent = (bool)obj;
        mSentResultLine.SetActive (true);
        mSentResultButtons.SetActive (true);
        mSpinnerImage.enabled = false;
        mEmailLine.SetActive (false);

        if (mEmailSent) {

            mEmailSentResultText.text = LangScript.getString("TO_BE_CONTINUE__EMAIL_SENT");

            // Try again is hidden only on success; a failure leaves it next to the main-menu
            // button.
            mTryAgainButton.SetActive (false);
            mResultImage.sprite = Resources.Load<Sprite> ("X_Y_0001");
        } else {
            mEmailSentResultText.text = LangScript.getString("TO_BE_CONTINUE__EMAIL_SENT_FAIL");
            mResultImage.sprite = Resources.Load<Sprite> ("X_Y_0002");
        }
    }

    public void OnMainMenuButonPressed() {
        Singleton<AudioManager>.Instance.PlayGeneralSound (AudioManager.Sound_general_button_click);

        ClosePopup ();
    }

    public void OnTryAgainButtonPressed() {
        Singleton<AudioManager>.Instance.PlayGeneralSound (AudioManager.Sound_general_button_click);
        
        mSentResultLine.SetActive (false);
        mSentResultButtons.SetActive (false);
        // Send is re-enabled directly; the input still holds the address that was last sent.
        mSendButton.interactable = true;
        mEmailLine.SetActive (true);
    }

    private static Regex CreateValidEmailRegex()
    {
        string validEmailPattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
            + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
                + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

        return new Regex(validEmailPattern, RegexOptions.IgnoreCase);
    }

    private bool EmailIsValid(string emailAddress)
    {
        bool isValid = ValidEmailRegex.IsMatch(emailAddress);

        Debug.Log("Is valid: " + emailAddress + ", " + isValid);

        return isValid;
    }
}
