/*
 * Reads a stage's saved star count from PlayerPrefs under the stageNr key and shows the matching
 * star texture. A stage with zero stars keeps its existing texture.
 */
using UnityEngine;

public class StButStars : MonoBehaviour {
	private GUITexture texti;
	
	public Texture2D star1;
	public Texture2D star2;
	public Texture2D star3;
	public int nrOfStars;
	public string stageNr;

	public StButStars prevStage;
	public bool isLocked;
	public bool isDummy;
	
	void Awake () {
		texti = GetComponent<GUITexture>();
		nrOfStars = PlayerPrefs.GetInt(stageNr);
	}
	
	void Start () {	
		// Dummy stages skip this check and keep their Inspector isLocked. The prevStage count is
		// already loaded because every Awake runs before any Start.
		if(!isDummy){
			if(prevStage.nrOfStars >= 1){
				isLocked = false;
			}else{
				isLocked = true;
			}
		}
		if(nrOfStars == 1){
			texti.texture = star1;
		}if(nrOfStars == 2){
			texti.texture = star2;
		}if(nrOfStars == 3){
			texti.texture = star3;
		}
	}
	
	void Update () {	
	}
}
