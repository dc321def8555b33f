/*
 * When NGUI sends OnClick to this object, advances the linked TutorialSequence.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour 
{
	public TutorialSequence TutSeq;
	
	private void OnClick()
	{
		TutSeq.AdvanceTutorialSequence();
	}
}
