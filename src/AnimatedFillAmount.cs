using UnityEngine;

/// <summary>
/// Fills the upgrade bar to the fraction for trap level 0..5, moving there over time when asked
/// to animate.
/// </summary>
public class AnimatedFillAmount : MonoBehaviour
{
	public UISprite barContent;
	public float fillSpeed = 1f;

	private static readonly float[] levelFills = { 0f, 0.07f, 0.30f, 0.53f, 0.765f, 1f };
	private float targetFill;

	public void SetFill(int level, bool animate)
	{
		targetFill = levelFills[level];
		if (!animate)
			barContent.fillAmount = targetFill;
	}

	void Update()
	{
		barContent.fillAmount = Mathf.MoveTowards(barContent.fillAmount, targetFill, fillSpeed * Time.deltaTime);
	}
}
