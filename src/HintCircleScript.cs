using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A binocular hint circle (the BHintImage prefab), put on a UI item by ScreenBaseScript. It is
/// hidden until ShowHintCircle.
/// </summary>
public class HintCircleScript : MonoBehaviour {

	private static float HIDE_ANIMATION_TIME = 0.5f;

	private Animator	mAnimator;
	private Image		mImage;

	void Awake () {
		mAnimator = GetComponent<Animator>();
		mImage = GetComponent<Image>();

		if (mImage != null) {
			mImage.enabled = false;
		}
	}

	/// <summary>
	/// Shows the circle after delay seconds (at once for 0).
	/// </summary>
	public void ShowHintCircle(float delay) {
		if (delay > 0f) {
			Invoke("ShowMe", delay);
		} else {
			ShowMe();
		}
	}

	/// <summary>
	/// immediately: destroyed at once; else the hide animation plays first.
	/// </summary>
	public void HideAndDestroyHintCircle(bool immediately) {
		CancelInvoke();

		if (immediately) {
			Destroy(gameObject);
		} else {
			if (mAnimator != null) {
				mAnimator.Play("HintCircleHideAnimation");
			}
			Invoke("DestroyMe", HIDE_ANIMATION_TIME);
		}
	}

	private void ShowMe() {
		if (mImage != null) {
			mImage.enabled = true;
		}
		if (mAnimator != null) {
			mAnimator.Play("HintCircleShowAnimation");
		}
	}

	private void DestroyMe() {
		Destroy(gameObject);
	}
}
