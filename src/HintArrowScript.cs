using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The arrow of a hint (HintArrowRegular / HintArrowRounded). Its images are hidden until ShowHint.
/// </summary>
public class HintArrowScript : MonoBehaviour {

	private Image[]			mImages;
	private HintDataVO.TYPE	mType;

	void Awake () {
		mImages = GetComponentsInChildren<Image>();
		SetArrowVisible(false);
	}

	/// <summary>
	/// Shows the arrow after delay seconds (at once for 0).
	/// </summary>
	public void ShowHint(float delay, HintDataVO.TYPE type) {
		mType = type;

		CancelInvoke();
		if (delay > 0f) {
			Invoke("ShowMe", delay);
		} else {
			ShowMe();
		}
	}

	public void HideHint() {
		CancelInvoke();
		SetArrowVisible(false);
	}

	private void ShowMe() {
		Debug.Log("Showing hint arrow: " + mType);
		SetArrowVisible(true);
	}

	private void SetArrowVisible(bool visible) {
		for (int i = 0; i < mImages.Length; i++) {
			mImages[i].enabled = visible;
		}
	}
}
