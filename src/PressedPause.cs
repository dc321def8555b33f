/*
 * Forwards a click to UpdateGUI.onPause and switches the button between a color-tweened level-up
 * icon and the plain pause icon, restoring white because the stopped tween can leave a tint.
 */
using UnityEngine;

public class PressedPause : MonoBehaviour {
	public UpdateGUI GUIUpdater;
	
	void OnClick() {
		GUIUpdater.onPause();
	}
	
	public void SetSpriteLevelUp(){
		gameObject.GetComponent<UISprite>().spriteName = "ic_level_up";
		gameObject.GetComponent<TweenColor>().enabled = true;
	}
	
	public void SetSpritePause(){
		gameObject.GetComponent<TweenColor>().enabled = false;	
		gameObject.GetComponent<UISprite>().spriteName = "ic_pause";
		gameObject.GetComponent<UISprite>().color = Color.white;
	}
}
