/*
 * Show plays the view's alpha tween and the label's tweens and restarts the wall animation.
 * Deactivate resets these and hides the object.
 */
using UnityEngine;

public class WallIsDownView : MonoBehaviour
{
    public GameObject Wall;
    public GameObject Label;
    
    public void Show()
    {
        GetComponent<TweenAlpha>().Play(true);
        Wall.GetComponent<UISpriteAnimation>().Reset();
        Label.GetComponent<TweenAlpha>().Play(true);
        Label.GetComponent<TweenScale>().Play(true);
    }

    void Deactivate()
    {
        Wall.GetComponent<UISpriteAnimation>().Reset();
        Label.GetComponent<TweenAlpha>().Reset();
        Label.GetComponent<TweenScale>().Reset();
        gameObject.SetActive(false);
    }
}
