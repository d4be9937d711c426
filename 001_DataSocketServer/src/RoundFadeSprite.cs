/*
 * Cross-fades between two stacked sprites when a new sprite name is set. The front image fades out
 * and the back image fades in. The two then swap roles, and the new name goes on the image that is
 * fading in.
 */
using UnityEngine;

public class RoundFadeSprite : MonoBehaviour
{
    public string testStr;

    public TweenAlpha foreImageTween;
    public UISprite foreImage;
    public TweenAlpha backImageTween;
    public UISprite backImage;

    void OnDestroy()
    {
        foreImageTween = null;
        foreImage = null;
        backImageTween = null;
        backImage = null;
    }

    void SwapForeBack()
    {
        foreImageTween.PlayReverse();
        backImageTween.PlayForward();
        Utility.Swap<TweenAlpha>(ref foreImageTween, ref backImageTween);
        Utility.Swap<UISprite>(ref foreImage, ref backImage);
    }

    /// <summary>
    /// Function to set sprite name
    /// </summary>
    public string SpriteName
    {
        set
        {
            // Setting the current name again does nothing, so no fade is played.
            if (foreImage.spriteName == value) return;
            SwapForeBack();
            foreImage.spriteName = value;
        }
    }

    void Update()
    {
        // A non-empty testStr is applied once as the sprite name and then cleared.
        if (testStr.Length > 0)
        {
            SpriteName = testStr;
            testStr = string.Empty;
        }
    }
}
