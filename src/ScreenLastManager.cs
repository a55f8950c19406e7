/*
 * Handles the closing screen. On start it wires click handling, hides the scene noise, the strips
 * and the game menu, reports the screen to analytics and plays the end animation. A click handler
 * returns the player to the main menu.
 */
using UnityEngine;

public class ScreenLastManager : ScreenBaseScript
{
    enum SCREEN_STATE
    {
        None,
        Start
    }
    private SCREEN_STATE mState;

    private Animator mAnimator;

    private void Start()
    {
        // Fetched before StartCommon, which can call OnStartScreen immediately and so play the
        // animation.
        mAnimator = GetComponent<Animator>();
        StartCommon();
    }

   
    public override void OnStartScreen()
    {
        HandleMarksOnUI();
        GameObject.Find("GeneralNoise").SetActive(false);
        GameObject.Find("black_strips").SetActive(false);
        Singleton<ScreensManager>.Instance.mGameMenuCanvas.SetActive(false);
        Singleton<AnalyticsUtils>.Instance.SendScreenEvent(gameObject.name);
        SetState(SCREEN_STATE.Start);
    }
    private void SetState(SCREEN_STATE newState)
    {
        if (mState != newState)
        {
            Debug.Log("Screen state from: " + mState + " to: " + newState);
            // oldState is always None here, so the recursive SetState below never runs.
            SCREEN_STATE oldState = SCREEN_STATE.None;

            switch (newState)
            {
                case SCREEN_STATE.Start:
                    mAnimator.Play("EndScreenAnimation");
                    break;
            }

            mState = newState;

            if (oldState != SCREEN_STATE.None)
            {
                SetState(oldState);
            }
        }
    }

    public void OnEndScreenClick()
    {
        Singleton<ScreensManager>.Instance.GoToMainMenu();
    }
}
