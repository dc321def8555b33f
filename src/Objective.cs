/*
 * Holds one mission goal's text and done flag.
 */
using UnityEngine;

public class Objective : MonoBehaviour
{
    public bool Done = false;
    public string Description = "ABC nu curge apa la vece";

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    public void SetDone()
    {
        Done = true;
        // Needs a UISprite on the same object; full alpha shows the goal as met.
        gameObject.GetComponent<UISprite>().alpha = 1.0f;
    }

    public string GetDescription()
    {
        return Description;
    }
}
