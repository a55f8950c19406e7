/*
 * Fades a child Image's alpha in two ways, both driven from Update. SwitchLight starts a 0.25 s
 * fade toward fully on (alpha 1) or off (alpha 0). While the light is on, a coroutine waits 1 to 2
 * s at a time, then picks a random target alpha from 0.8 to 1.0, which Update eases toward over
 * 0.7 s. Start must find the image before either fade runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LightScript : MonoBehaviour {
	
	private Image mLightOnImage;
	private float mSwitchTimeCount = 0f;
	private bool mSwitchOn = false;
	
	static float LIGHT_CHANGE_TIME = 0.7f;
	static float SWITCH_TIME = 0.25f;
	private float mLightChaneTimeCount = 0f;
	private float mLightChangeTargetAlphaValue;
	private float mLighyChangeSourceAlphaValue;
	private float mLightChangeStepChange;

	// Use this for initialization
	void Start () {
		Image[] lImages = GetComponentsInChildren<Image>();
		for(int i = 0; i < lImages.Length; ++i) {
			// GetComponentsInChildren also returns this object's own Image, so it is skipped and
			// the first other Image is the one that gets faded.
			if (lImages[i].gameObject != this.gameObject) {
				mLightOnImage = lImages[i];
				break;
			}
		}
	}
	
	public void SwitchLight(bool switchOn) {
		mSwitchOn = switchOn;
		mSwitchTimeCount = SWITCH_TIME;
		// Stops any earlier flicker loop so that repeated switching never runs two loops at once.
		StopAllCoroutines();
		if(mSwitchOn) { 
			StartCoroutine(MakeLightEffect()); 
		} else {
			// Cancels a flicker that is still running so that it does not pull alpha back up
			// during the fade-out.
			mLightChaneTimeCount = 0f;
		}
	}
	
	IEnumerator MakeLightEffect() {
		while (true) {
			yield return new WaitForSeconds(Random.Range(1.0f, 2.0f));

			mLightChangeTargetAlphaValue = Random.Range(0.8f, 1.0f);
			mLighyChangeSourceAlphaValue = mLightOnImage.color.a;
			mLightChaneTimeCount = LIGHT_CHANGE_TIME;
		}
	} 

	
	// Update is called once per frame
	void Update () {
		if(mSwitchTimeCount > 0.0f) { 
			mSwitchTimeCount -= Time.deltaTime;
			if(mSwitchTimeCount <= 0.0f) { 
				mSwitchTimeCount = 0.0f;
			}
			
			// val falls from 1 to 0 as time runs out; for example, with 0.125 s left, val is 0.5
			// and alpha is 0.5 in either direction.
			float val = mSwitchTimeCount / SWITCH_TIME;
			mLightOnImage.color = new Color(mLightOnImage.color.r, mLightOnImage.color.g, mLightOnImage.color.b, mSwitchOn ? 1f - val : val);
		}
		
		if(mLightChaneTimeCount > 0.0f) {
			mLightChaneTimeCount -= Time.deltaTime;
			if(mLightChaneTimeCount <= 0.0f) {
				mLightChaneTimeCount = 0.0f;
			}
			
			// This is a linear lerp from the alpha captured at the flicker's start; with 0.35 s
			// left, it sits halfway between source and target.
			float val =  mLighyChangeSourceAlphaValue + (1f - mLightChaneTimeCount / LIGHT_CHANGE_TIME) * (mLightChangeTargetAlphaValue - mLighyChangeSourceAlphaValue);
			mLightOnImage.color = new Color(mLightOnImage.color.r, mLightOnImage.color.g, mLightOnImage.color.b, val);
		}
	}
}
