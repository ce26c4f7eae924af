/*
 * Fades the alpha of the "_TintColor" on this renderer's material at rate per second. FadeIn
 * raises it and FadeOut lowers it, keeping the RGB as found, and the component destroys itself
 * once the alpha passes the target. Each call resets the start alpha, the target and the rate and
 * picks one direction, so the latest call wins.
 */
using UnityEngine;

/// <summary>
/// Simple shader control: fades the "_TintColor" alpha, then removes itself when the target is
/// passed.
/// </summary>
public class AlphaEffect : MonoBehaviour
{
    private float alphaLevel = 0.5f;
    private float rate;
    private bool canFadeIn = false,
                 canFadeOut = false;

    private float dstAlpha;

    public void FadeIn(float fromAlpha, float toAlpha, float fadeRate = 1.8f)
    {
        alphaLevel = fromAlpha;
        dstAlpha = toAlpha;
        rate = fadeRate;
        canFadeIn = true;
        canFadeOut = false;
    }

    public void FadeOut(float fromAlpha, float toAlpha, float fadeRate = 1.8f)
    {
        alphaLevel = fromAlpha;
        dstAlpha = toAlpha;
        rate = fadeRate;
        canFadeIn = false;
        canFadeOut = true;
    }

    void Update()
    {
        if(canFadeIn)
        {
			// The alpha is written before the target test, so the last frame overshoots. For
			// example, fading from 0 to 1 at 1.8 per second with 0.02 s frames, the 28th step ends
			// the fade after writing 1.008.
			alphaLevel += rate * Time.deltaTime;
            Color temp = renderer.material.GetColor("_TintColor");
            Color color = new Color(temp.r, temp.g, temp.b, alphaLevel);
            renderer.material.SetColor("_TintColor", color);
            
            if(alphaLevel > dstAlpha)
            {
                canFadeIn = false;
                // Clear current component
                Destroy(this);
            }
        }

        if(canFadeOut)
        {
			alphaLevel -= rate * Time.deltaTime;
            Color temp = renderer.material.GetColor("_TintColor");
            Color color = new Color(temp.r, temp.g, temp.b, alphaLevel);
            renderer.material.SetColor("_TintColor", color);
            
            if(alphaLevel < dstAlpha)
            {
                canFadeOut = false;
                // Clear current component
                Destroy(this);
            }
        }
    }
}
