/*
 * Sets "_BlinkColor" on objToBlink's material. StartBlink either flashes hitColor once and
 * restores startColor after the duration, or turns on constBlink so Update keeps blending the two
 * colors until StopBlink.
 */
using UnityEngine;

public class BlinkFx : MonoBehaviour
{
	public GameObject objToBlink;
	public bool constBlink = false;
	public Color startColor = Color.black;
	public Color hitColor = Color.red;

	float d = 0.5f;

	void Update()
	{
		if(constBlink)
		{
			// This is a 0→1→0 triangle wave, so with d at 0.5 one full cycle takes 1 s.
			float t = Mathf.PingPong(Time.time, d) / d;
			Color color = Color.Lerp(startColor, hitColor, t);
			objToBlink.renderer.material.SetColor("_BlinkColor", color);
		}
	}

	public void StartBlink(bool blinkOnce, float duration = 0.1f)
	{
		d = duration;

		if(blinkOnce)
		{
			objToBlink.renderer.material.SetColor("_BlinkColor", hitColor);
			Invoke("StopBlink", d);
		}

		else
		{
			constBlink = true;
		}
	}

	public void StopBlink()
	{
		objToBlink.renderer.material.SetColor("_BlinkColor", startColor);
		constBlink = false;
	}
}
