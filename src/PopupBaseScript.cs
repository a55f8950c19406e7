/*
 * Records when a popup started, for subclasses' analytics timing.
 */
using UnityEngine;

public class PopupBaseScript : MonoBehaviour {

	protected float								mPopupStartTime;
	
}
