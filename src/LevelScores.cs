/*
 * Keeps the best star score per stage in PlayerPrefs under "stage" plus the build index. SetStage
 * reads the stored best when a stage starts, and a raised doSave flag makes Update write starScore
 * unless it is lower. Example: with 2 stored, a new 3 writes 3, while a new 1 keeps 2.
 */
using UnityEngine;

public class LevelScores : MonoBehaviour {

	public static int currentStageNr;
	public static int starScore;
	
	public static string curSta;
	public static int curStaScore;
	
	public static bool doSave;
	
	void Start () {
	

	}
	
	void Update () {
		
		if (doSave) {
			
			doSave = false;
			SaveStage();
		}
		 
	}

	
	
	public static void SetStage() {
		
		currentStageNr = Application.loadedLevel;
		curSta =  "stage" + currentStageNr;
		curStaScore = PlayerPrefs.GetInt(curSta);
		
		Debug.Log("Loaded Score for " + curSta + curStaScore);
		
	}
	
	
	void SaveStage() {
		
		doSave = false;
		
		
		
		if (starScore >= curStaScore) {
			
			PlayerPrefs.SetInt(curSta, starScore);
			Debug.Log("Saved score: " + starScore + " to " + curSta);
		}
		
	}
	
}
