/*
 * Swaps the two sprites' draw depths so the tapped button, at 6, draws above the other, at 4.
 */
using UnityEngine;

public class OnTapMenuButton : MonoBehaviour
{
    public UISprite ButtonTwo;
    public UISprite ButtonThree;

    public void ButtonTwoTapped()
    {
        ButtonTwo.depth = 6;
        ButtonThree.depth = 4;
    }

    public void ButtonThreeTapped()
    {
        ButtonTwo.depth = 4;
        ButtonThree.depth = 6;
    }
}
