/*
 * Draws a full-screen texture whose alpha moves by fadeSpeed per second in fadeDir. It starts
 * opaque with fadeDir -1, so each scene fades in; BeginFade(1) fades out before a load, and
 * OnLevelWasLoaded fades back in.
 */
using UnityEngine;

public class SceneFading : MonoBehaviour {
	
	public Texture2D fadeOutTexture;
	public float fadeSpeed = 0.8f;
	
	/// <summary>
	/// A lower GUI.depth draws in front, so -1000 places the overlay above OnGUI drawing at higher
	/// depths.
	/// </summary>
	private int drawDepth = -1000;
	private float alpha = 1f;
	private int fadeDir = -1;
	
	void OnGUI()
	{
		
		alpha += fadeDir * fadeSpeed * Time.deltaTime;
		
		alpha = Mathf.Clamp01(alpha);
		
		GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		
		GUI.depth = drawDepth;
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
	}
	
	
	public float BeginFade(int direction)
	{
		fadeDir = direction;
		return(fadeSpeed);
	}
	
	void OnLevelWasLoaded()
	{
		
		BeginFade(-1);
		
	}
	
}
