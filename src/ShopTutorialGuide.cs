/*
 * Steps through the tooltips in order over a background. StartTips shows the current tip, and
 * OnClickNext hides it and shows the next one. After the last tip, the index goes back to 0 and
 * the background is hidden.
 */
using UnityEngine;

public class ShopTutorialGuide : MonoBehaviour {

	public GameObject[] tooltips;
	public GameObject bgAlpha;
	
	private int tipIndex = 0;

	public void StartTips(){
		bgAlpha.SetActive(true);

		tooltips[tipIndex].SetActive(true);
		// The alpha is set back to full so the tip is fully visible each time it is shown.
		tooltips[tipIndex].GetComponentInChildren<UISprite>().alpha = 1f;
	}

	public void OnClickNext(){
		HideTooltip(tipIndex);

		if(tipIndex < tooltips.Length - 1){
			tipIndex ++;
			tooltips[tipIndex].SetActive(true);
			tooltips[tipIndex].GetComponentInChildren<UISprite>().alpha = 1f;
		}else{
			tipIndex = 0;

			bgAlpha.SetActive(false);
		}
	}
	
	public void HideTooltip(int tipInd, int delay=0){
		tooltips[tipInd].SetActive(false);
	}
}
