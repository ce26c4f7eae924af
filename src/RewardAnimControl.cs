/*
 * Opens two banner animations a tenth of a second apart, then reveals the result panels and the
 * stars.
 */
using UnityEngine;
using System.Collections;

public class RewardAnimControl : MonoBehaviour {
	public Animation lBanners;
	public Animation rBanners;
	public GameObject info;
	public GameObject options;

	GUIReward reward;

	public IEnumerator AnimateBanners()
	{
		lBanners["OpenFlag"].speed = 1.6f;
		lBanners.Play();

		yield return new WaitForSeconds(0.1f);

		rBanners["OpenFlag"].speed = 1.6f;
		rBanners.Play();

		yield return new WaitForSeconds(0.8f);

		info.SetActive(true);
		options.SetActive(true);
		reward.ShowStars();
	}

	public void OnAnimationEvent()
	{
		// reward is set only here, so this event must fire before AnimateBanners ends its 0.9 s of
		// waits and calls ShowStars.
		reward = transform.parent.GetComponent<GUIReward>();
		reward.PlayVictoryAudio();
	}
}
