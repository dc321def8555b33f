/*
 * Drives a three-step tutorial. The up arrow is shown first, and a tap on it reveals the down
 * arrow, which in turn reveals the target. A tap on the target hides the whole tutorial and tells
 * GUIUpdater it has finished. Each step turns a button's collider and object on or off together.
 */
using UnityEngine;

public class TutorialSequence : MonoBehaviour 
{
	public UIButton				UpArrow;
	public UIButton				DownArrow;
	public UIButton				Target;
	public UpdateGUI			GUIUpdater;
	public UILabel				TutorialText;

	void Start () 
	{
		DownArrow.gameObject.GetComponent<BoxCollider>().enabled = false;
		DownArrow.gameObject.SetActive(false);
		
		Target.gameObject.GetComponent<BoxCollider>().enabled = false;
		Target.gameObject.SetActive(false);
	}
	
	public void AdvanceTutorialSequence()
	{
		// Dispatches on the name of the NGUI button sending the click, so the button objects must
		// be named exactly ArrowUp, ArrowDown and Target; any other name does nothing.
		switch( UIButton.current.name )
		{
			// Tutorialization buttons control
			case "ArrowUp":
			{
				DownArrow.gameObject.GetComponent<BoxCollider>().enabled = true;
				DownArrow.gameObject.SetActive(true);
				
				UpArrow.gameObject.GetComponent<BoxCollider>().enabled = false;
				UpArrow.gameObject.SetActive(false);
				
				TutorialText.text = "tap here to turn clockwise";
			}
			break;
			case "ArrowDown":
			{
				DownArrow.gameObject.GetComponent<BoxCollider>().enabled = false;
				DownArrow.gameObject.SetActive(false);
				
				Target.gameObject.GetComponent<BoxCollider>().enabled = true;
				Target.gameObject.SetActive(true);
				
				TutorialText.text = "tap here to shoot";
			}
			break;
			case "Target":
			{
				gameObject.SetActive(false);
				
				GUIUpdater.onTutorialFinished();
			}
			break;
		}		
	}
}
