/*
 * Shows one picture hint as a popup built from the PictureHintCanvas prefab. ShowPopup sets the
 * index right after instantiating, before Start runs, and Start loads the matching sprite, hides
 * the canvas and shows it with an animation a quarter second later. Escape or the X button plays
 * the hide animation. Half a second later the popup destroys itself and raises the close event
 * that PauseMenuScript waits for.
 */
using UnityEngine;
using UnityEngine.UI;

public class PictureHintCanvasScript : PopupBaseScript {
	
	public int			mHintIndex;
	
	private Image 		mHintImage;
	private Text 		mTempLabel;
	private Animator	mAnimator;

	// Use this for initialization
	void Start () {

		this.mAnimator	= GetComponent<Animator>();
	
		// Finds child components by name; if several share the name, the last one wins.
		Image [] images = this.GetComponentsInChildren<Image>();
		
		for(int i = 0; i < images.Length; i ++) {
			if(images[i].name == "HintImage") {
				mHintImage = images[i];
			}
		}
		
		Text [] texts = this.GetComponentsInChildren<Text>();
		
		for(int i = 0; i < texts.Length; i ++) {
			if(texts[i].name == "LabelText") {
				mTempLabel = texts[i];
			}
		}
		
		gameObject.SetActive(false);
		Invoke("ShowMe", 0.25f);

        Singleton<AnalyticsUtils>.Instance.SendScreenEvent(name);
		mPopupStartTime					= Time.time;

		mTempLabel.text = string.Empty;

        string resource_name = "Hints/hint";

        // The index is zero-padded to four digits, so index 7 loads "Hints/hint0007".
        resource_name += mHintIndex.ToString("D4");

        mHintImage.sprite = Resources.Load<Sprite>(resource_name);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			ClosePopup();
		}
	}

	private void ShowMe() {
		gameObject.SetActive(true);
		
		mAnimator.Play("PictureHintCanvasShowMessageAnimation");
		
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);
	}
	
	public static void ShowPopup(int hintIndex) {
		GameObject 						canvas = Instantiate( Resources.Load("PictureHintCanvas", typeof( GameObject ) )) as GameObject;
		canvas.GetComponent<PictureHintCanvasScript>().mHintIndex = hintIndex;
	}

	public void OnXButtonClick() {
		ClosePopup();
	}

	private void ClosePopup() {
		mAnimator.Play("PictureHintCanvasHideMessageAnimation");
		
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
		
		Invoke("DestroyMe", 0.5f);

        // Elapsed seconds are truncated to whole seconds, so 3.9 becomes 3.
        Singleton<AnalyticsUtils>.Instance.SendScreenTiming(name, (long)(Time.time - mPopupStartTime));
	}
	
	private void DestroyMe() {
		Destroy(gameObject);

		// Raised after Destroy is requested. Unity removes the object at the end of the frame, so
		// listeners still run now.
		Singleton<EventManagerScript>.Instance.TriggerEvent("event__pictureHintPopupClosed", null);
	}
}
