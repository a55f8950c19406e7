/*
 * Serves as the base for game screens: OnStartScreen runs only after both StartCommon and
 * CheckStartScreen have been called, in whichever order they arrive. InitBaseScript collects the
 * background image and the "UI"-named children under the Canvas child. HandleMarksOnUI routes
 * clicks on child images to ActionCallback, which counts them and treats taps on the background as
 * misses. Timed hints move through HintDataVO states for the current screen state name and are
 * polled by a coroutine. Binocular hints place circles on active UI elements for a fixed time that
 * Update counts down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScreenBaseScript : MonoBehaviour
{
    /// <summary>
    /// Set by StartCommon; together with mPendingStartScreen it lets CheckStartScreen and
    /// StartCommon arrive in either order and still start the screen.
    /// </summary>
    protected bool mBScreenReady;
    /// <summary>
    /// Counts every click routed through ActionCallback, good or bad, and is reported to analytics
    /// when the screen finishes.
    /// </summary>
    private int mScreenUserClicks;

    protected bool mPendingStartScreen;
    /// <summary>
    /// Matched against each hint's screenState to choose which hint to arm; stays "None" until
    /// HintManagerCheckState sets it.
    /// </summary>
    private string mCurrentStateName = "None";
    /// <summary>
    /// The hint currently armed or shown; HintsMonitor keeps looping while this is non-null.
    /// </summary>
    private HintDataVO mActiveHint;
    protected bool mBOnGoingAnimation;
    private HintArrowScript mHintRegularArrowScript;
    private HintArrowScript mHintRoundedArrowScript;
    /// <summary>
    /// Filled by InitBaseScript; binocular hints only mark these elements.
    /// </summary>
    protected IList<GameObject> mAllUIElements = new List<GameObject>();

    /// <summary>
    /// Each item is cast to HintDataVO when CheckHintActivation scans it.
    /// </summary>
    protected System.Collections.ArrayList hintsData;

    public event Action<bool, int , bool> on_screen_finish;

    protected GameObject mBackgroundImage;
    /// <summary>
    /// Circle instances created by ShowBinocularHint, which ShoutDownBHints hides and then empties
    /// from this list.
    /// </summary>
    private IList<GameObject> mBHintImages = new List<GameObject>();
    protected bool DoNotShowHints;
    private bool mNeedToShowCheckpointAnimation;
    /// <summary>
    /// Seconds left in the binocular hint display; zero or less means no display is running.
    /// </summary>
    private float mBHintShowTime;

    #region Unity functions
    /// <summary>
    /// Counts down the binocular display, e.g. 3 s at 0.02 s per frame ends after about 150 frames.
    /// The circles then animate out rather than vanish, and the button is re-evaluated. The outer
    /// check keeps this idle once the timer is spent.
    /// </summary>
    protected virtual void Update()
    {
        if (mBHintShowTime > 0f)
        {
            mBHintShowTime -= Time.deltaTime;
            if (mBHintShowTime <= 0f)
            {
                ShoutDownBHints(false);
                CheckBHintActivation();
            }
        }
    }
    #endregion

    #region ScreenFinish functions
    /// <summary>
    /// The click count goes to analytics only when at least one listener is subscribed.
    /// </summary>
    protected void SendScreenFinishedEvent(bool saveGame = true, int nextScreen = -1, bool keepBackgroundMusic = false)
    {
        if (on_screen_finish != null)
        {
            on_screen_finish(saveGame, nextScreen, keepBackgroundMusic);
            Singleton<AnalyticsUtils>.Instance.SendScreenClicks(gameObject.name, mScreenUserClicks);
        }
    }
    #endregion
    #region Screen functions

    public virtual void OnStartScreen() { }

    /// <summary>
    /// The checkpoint flag is stored before the ready check so that the deferred start in
    /// StartCommon also sees it.
    /// </summary>
    public void CheckStartScreen(bool needToShowCheckpointAnimation)
    {
        mNeedToShowCheckpointAnimation = needToShowCheckpointAnimation;
        if (mBScreenReady)
        {
            Singleton<ScreensManager>.Instance.ShowHintButtons(!DoNotShowHints);
            OnStartScreen();
            if (mNeedToShowCheckpointAnimation)
            {
                Singleton<ScreensManager>.Instance.ShowCheckpointAnimation();
            }
        }
        else
        {
            mPendingStartScreen = true;
        }
    }

    public virtual void OnPrepareToCloseScreen() { }
    #endregion

    #region Common functions

    /// <summary>
    /// Subclasses call this from Start; if CheckStartScreen came first, the deferred start runs
    /// here with the same steps as the ready branch there.
    /// </summary>
    protected virtual void StartCommon()
    {
        mBScreenReady = true;
        if (mPendingStartScreen == true)
        {
            Singleton<ScreensManager>.Instance.ShowHintButtons(!DoNotShowHints);
            OnStartScreen();
            if (mNeedToShowCheckpointAnimation)
            {
                Singleton<ScreensManager>.Instance.ShowCheckpointAnimation();
            }
        }
    }

    /// <summary>
    /// The two arrow objects are found by scene-wide name; a script field stays unset when its
    /// object is absent.
    /// </summary>
    public void InitBaseScript()
    {
        GameObject hintRegularArrow = GameObject.Find("HintArrowRegular");
        if (hintRegularArrow != null)
        {
            mHintRegularArrowScript = hintRegularArrow.GetComponentInChildren<HintArrowScript>();
        }
        GameObject hintRoundedArrow = GameObject.Find("HintArrowRounded");
        if (hintRoundedArrow != null)
        {
            mHintRoundedArrowScript = hintRoundedArrow.GetComponentInChildren<HintArrowScript>();
        }

        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            if (gameObject.transform.GetChild(i).name == "Canvas")
            {
                Transform canvas = gameObject.transform.GetChild(i);
                for (int j = 0; j < canvas.childCount; j++)
                {
                    if (canvas.GetChild(j).gameObject.name == "BackgroundImage")
                    {
                        mBackgroundImage = canvas.GetChild(j).gameObject;
                    }
                    else
                    {
                        // BackgroundImage is kept apart for miss detection; only other children
                        // whose names begin with "UI" become binocular hint targets.
                        if (canvas.GetChild(j).gameObject.name.Substring(0, 2) == "UI")
                        {
                            mAllUIElements.Add(canvas.GetChild(j).gameObject);
                        }
                    }
                }
                // Only the first direct child named "Canvas" is scanned.
                break;
            }
        }
    }

    /// <summary>
    /// Deactivates every direct child of the Canvas, including the background image, which
    /// HideOnGoingAnimation turns back on.
    /// </summary>
    protected void TurnOffAllMarks()
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            if (gameObject.transform.GetChild(i).name == "Canvas")
            {
                Transform canvas = gameObject.transform.GetChild(i);
                for (int j = 0; j < canvas.childCount; j++)
                {
                    canvas.GetChild(j).gameObject.SetActive(false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive returns only images on active objects, so
    /// only those receive a new EventTrigger with a click entry.
    /// </summary>
    protected void HandleMarksOnUI()
    {
        //find all UI elements
        Image[] uiElements = gameObject.GetComponentsInChildren<Image>();
        for (int i = 0; i < uiElements.Length; i++)
        {
            EventTrigger trigger = uiElements[i].gameObject.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((call) => { ActionCallback(call); });
            trigger.triggers.Add(entry);
        }
    }

    /// <summary>
    /// pointerPress names the object that took the click. BackgroundImage counts as a miss and gets
    /// bad-tap feedback. Any other image is handed to OnUIPress for the subclass and gets good-tap
    /// feedback at the pointer position.
    /// </summary>
    public void ActionCallback(BaseEventData call)
    {
        PointerEventData pointerData = call as PointerEventData;

        Debug.Log("UI Click: " + pointerData.pointerPress.gameObject.name);

        mScreenUserClicks++;
        
        if (pointerData.pointerPress.gameObject.name.Equals("BackgroundImage"))
        {
            Debug.Log("Bad UI click");
            Singleton<ScreensManager>.Instance.ShowBadUIClick(pointerData.position);
        }
        else
        {
            // A good tap cuts the highlight short and removes the circles immediately instead of
            // animating them out, and the binocular button comes back as when the show ends.
            if (mBHintShowTime > 0f)
            {
                ShoutDownBHints(true);
                CheckBHintActivation();
            }
            OnUIPress(pointerData.pointerPress.gameObject);
            Singleton<ScreensManager>.Instance.ShowGoodIClick(pointerData.position);
        }
    }

    public virtual void OnUIPress(GameObject UIObject) { }
    #endregion
    #region Hint functions
    /// <summary>
    /// Subclasses report their state changes here, which re-arms the hint that belongs to the new
    /// state.
    /// </summary>
    protected void HintManagerCheckState(string stateName)
    {
        mCurrentStateName = stateName;
        CheckHintActivation();
    }

    /// <summary>
    /// Hides the arrows of a shown hint and clears the current one. It then arms the first hint, in
    /// list order, that is NotInitialized and matches the state. Armed hints leave NotInitialized,
    /// so each hint is armed at most once.
    /// </summary>
    protected void CheckHintActivation()
    {
        if (mActiveHint != null && mActiveHint.state == HintDataVO.STATE.Active)
        {
            Debug.Log("Disabling hint");
            mHintRegularArrowScript.HideHint();
            mHintRoundedArrowScript.HideHint();
        }
        mActiveHint = null;

        StopCoroutine(HintsMonitor());

        if (hintsData != null)
        {
            int numHints = hintsData.Count;
            if (numHints > 0)
            {
                for (int i = 0; i < numHints; i++)
                {
                    var hintData = hintsData[i] as HintDataVO;
                    if (hintData.state == HintDataVO.STATE.NotInitialized && hintData.screenState == mCurrentStateName)
                    {
                        // Arming time; HintsMonitor measures enableTime from this value.
                        hintData.timeCounter = Time.time;
                        Debug.Log("Hint is waiting for activation. Screen state: " + mCurrentStateName + " currentTime: " + hintData.timeCounter + ", for object: " + hintData.obj);

                        hintData.state = HintDataVO.STATE.WaitingForActivation;

                        mActiveHint = hintData;
                        StartCoroutine(HintsMonitor());
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls every 0.3 s: a hint armed at time 10 with enableTime 5 becomes Active at the first
    /// poll after 15 s. After that it keeps polling without acting until mActiveHint is cleared.
    /// </summary>
    System.Collections.IEnumerator HintsMonitor()
    {
        Debug.Log("Starting hint monitor");
        while (mActiveHint != null)
        {
            yield return new WaitForSeconds(0.3f);
            if (mActiveHint != null && mActiveHint.state == HintDataVO.STATE.WaitingForActivation)
            {
                if (Time.time - mActiveHint.timeCounter > mActiveHint.enableTime)
                {
                    mActiveHint.state = HintDataVO.STATE.Active;

                    OnTipActivate(mActiveHint.obj);
                }
            }
        }
        Debug.Log("Stop hint monitor");
    }

    /// <summary>
    /// Positions the arrow's parent at the target plus the hint offsets, rotates it about Z by the
    /// hint angle, and shows it with no delay. A type other than Regular or Rounded shows nothing.
    /// </summary>
    private void OnTipActivate(GameObject obj)
    {
        Debug.Log("Tip activated");
        if (mActiveHint.type == HintDataVO.TYPE.Regular)
        {
            // The RectTransform's position is passed to ScreenToWorldPoint as if it were in screen
            // coordinates.
            mHintRegularArrowScript.transform.parent.transform.position = Camera.main.ScreenToWorldPoint(((RectTransform)obj.transform).position);
            // Assigning a Vector2 to position sets z to 0.
            mHintRegularArrowScript.transform.parent.transform.position = new Vector2(mHintRegularArrowScript.transform.parent.transform.position.x + mActiveHint.xOffset, mHintRegularArrowScript.transform.parent.transform.position.y + mActiveHint.yOffset);
            mHintRegularArrowScript.transform.parent.transform.eulerAngles = new Vector3(0f, 0f, mActiveHint.angle);
            mHintRegularArrowScript.ShowHint(0f, mActiveHint.type);
        }
        else if (mActiveHint.type == HintDataVO.TYPE.Rounded)
        {
            mHintRoundedArrowScript.transform.parent.transform.position = Camera.main.ScreenToWorldPoint(((RectTransform)obj.transform).position);
            mHintRoundedArrowScript.transform.parent.transform.position = new Vector2(mHintRoundedArrowScript.transform.parent.transform.position.x + mActiveHint.xOffset, mHintRoundedArrowScript.transform.parent.transform.position.y + mActiveHint.yOffset);
            mHintRoundedArrowScript.transform.parent.transform.eulerAngles = new Vector3(0f, 0f, mActiveHint.angle);
            mHintRoundedArrowScript.ShowHint(0f, mActiveHint.type);
        }
    }
    #endregion

    /// <summary>
    /// Hides all Canvas children and both hint buttons during the animation; a second call only
    /// logs a warning.
    /// </summary>
    protected void ShowONGoingAnimation()
    {
        if (mBOnGoingAnimation == false)
        {
            TurnOffAllMarks();
            mBOnGoingAnimation = true;
			SetPicHintActive(false);
            SetBinocularHintActive(false);
        }
        else
        {
            Debug.LogWarning("On going animation already showed");
        }
    }

    protected void HideOnGoingAnimation()
    {
        // The background is re-enabled even when no animation was flagged, because TurnOffAllMarks
        // hid it.
        mBackgroundImage.SetActive(true);
        if (mBOnGoingAnimation == true)
        {
            mBOnGoingAnimation = false;
        }
        CheckPicHintActivation();
        CheckBHintActivation();
    }

    /// <summary>
    /// The analytics send and the save run only when MarkFlowWithCheck returns true, which the log
    /// treats as the first time for this screen index and event id.
    /// </summary>
    protected void SendGameFlowEventWithCheck(int eventId, long param = 0)
    {
        if (Singleton<GameManager>.Instance.playerData.MarkFlowWithCheck(Singleton<ScreensManager>.Instance.currentScreen, eventId))
        {
            Debug.Log("First time with this flow (screen index: " + Singleton<ScreensManager>.Instance.currentScreen + ", eventId: " + eventId + ")");
            Singleton<AnalyticsUtils>.Instance.SendGameFlow(gameObject.name, eventId, param);
            Singleton<GameManager>.Instance.SaveData();
        }
    }

    /// <summary>
    /// Leaves the button as it is while hints are disabled or an animation runs.
    /// </summary>
    protected void CheckPicHintActivation()
    {
        if (DoNotShowHints == false && mBOnGoingAnimation == false)
        {
            if (GetPicHintIndex() != 0)
            {
                SetPicHintActive(true);
            }
            else
            {
                SetPicHintActive(false);
            }
        }
    }

    #region PIC_HINT FUNCTIONS
    /// <summary>
    /// Returning 0 means no picture hint, so the button stays hidden.
    /// </summary>
    public virtual int GetPicHintIndex() { return 0; }
    #endregion

    public virtual void HandleSelfPicHint(int picHintIndex) { }
    protected void SetPicHintActive(bool isActive)
    {
        Singleton<ScreensManager>.Instance.SetPicHintActive(isActive);
    }
    /// <summary>
    /// Checks activeSelf, so an element under an inactive parent still gets a circle. Circles start
    /// 0.2 s apart, e.g. the third active element waits 0.4 s. The timer starts and the button
    /// hides even with no circles, but analytics fire only if at least one was made.
    /// </summary>
    public void ShowBinocularHint()
    {
        if (mAllUIElements.Count > 0)
        {
            int counter = 0;
            for (int i = 0; i < mAllUIElements.Count; i++)
            {
                if (mAllUIElements[i].activeSelf)
                {
                    var bHint = GameObject.Instantiate(Resources.Load("BHintImage", typeof(GameObject)), mAllUIElements[i].transform, false) as GameObject;
                    mBHintImages.Add(bHint);
                    bHint.GetComponent<HintCircleScript>().ShowHintCircle(counter * 0.2f);
                    counter++;
                }
            }
            Debug.Log("Start B Hint show time");
            mBHintShowTime = AppConfigurationScript.BINOCULAR_HINT_SHOW_TIME;
            SetBinocularHintActive(false);
            if (counter > 0)
            {
                Singleton<AnalyticsUtils>.Instance.SendBHIntActivated(gameObject.name);
            }
        }
    }

    protected void CheckBHintActivation()
    {
        if (DoNotShowHints == false)
        {
            bool bActive = false;
            // Uses activeInHierarchy, so the button shows only if some element is actually
            // visible.
            for (int i = 0; i < mAllUIElements.Count; i++)
            {
                if (mAllUIElements[i].activeInHierarchy)
                {
                    bActive = true;
                    break;
                }
            }
            if (bActive)
            {
                SetBinocularHintActive(true);
            }
            else
            {
                SetBinocularHintActive(false);
            }
        }
    }

    protected void SetBinocularHintActive(bool isActive)
    {
        Singleton<ScreensManager>.Instance.SetBinocularHintActive(isActive);
    }

    /// <summary>
    /// ActionCallback passes true to remove the circles at once, while Update passes false. Zeroing
    /// the timer stops Update from triggering again.
    /// </summary>
    private void ShoutDownBHints(bool bImmediatly)
    {
        Debug.Log("B Hint show over");
        mBHintShowTime = 0f;
        for (int i = 0; i < mBHintImages.Count; i++)
        {
            mBHintImages[i].GetComponent<HintCircleScript>().HideAndDestroyHintCircle(bImmediatly);
            mBHintImages[i] = null;
        }
        mBHintImages.Clear();
    }
}
