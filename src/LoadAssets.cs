using UnityEngine;
using System.Collections;

public class LoadAssets : MonoBehaviour 
{
	public UILabel lbl_Count;
	public UITexture fill_Progress;
	
	public string[] bundleNames;
	public int[] bundleVersions;
	
	private string[] bundleURLs;
	
	private int loadCount;
	
	private WWW www;
	
	private bool printData;
	
	// Use this for initialization
	void Start () {
		bundleURLs = new string[bundleNames.Length];

		for(int i=0; i<bundleNames.Length; i++){
			if(Application.isEditor){
				bundleURLs[i] = "file://" + Application.dataPath + "/" + bundleNames[i] + ".unity3d";
			}else{
				bundleURLs[i] = Application.dataPath + "/" + bundleNames[i] + ".unity3d";
			}
		}
		
		LoadNextBundle();
	}
	
	void LoadNextBundle(){
		if(loadCount >= bundleURLs.Length){
			return;
		}
		
		StartCoroutine (LoadBundle (bundleURLs[loadCount], bundleVersions[loadCount]));
	}
	
	// Update is called once per frame
	void Update () {
		if(printData){
			// The label counts from one: with three bundles, the first download shows 1/3 because
			// loadCount is still 0.
			lbl_Count.text = "Loading Assets... " + (loadCount+1).ToString() + "/" + bundleURLs.Length.ToString();
			fill_Progress.fillAmount = www.progress;
		}
	}

	private IEnumerator LoadBundle(string url, int version) {
		// Wait for the caching system to be ready
		while(!Caching.ready) {
			yield return null;
		}
		
		printData = true;
		
		// Load the AssetBundle from the Cache - or Download it if it's not already present
		www = WWW.LoadFromCacheOrDownload(url, version);
		
		yield return www;
		
		if(www.error != null) {
			throw new System.Exception("WWW download had an error: " + www.error);
		}
		
		// The counter goes up before the check, so finishing the last bundle makes loadCount equal
		// the array length.
		loadCount++;
		if(loadCount >= bundleURLs.Length){
			fill_Progress.fillAmount = www.progress;
			printData = false;
			lbl_Count.text = " Done ";
			
			yield return new WaitForSeconds(1f);
			
			StartGame();
		} 
		
		AssetBundle assetBundle = www.assetBundle;
		
		if(assetBundle != null){
			if(loadCount == bundleURLs.Length){
				Instantiate(assetBundle.mainAsset);
			}
			
			// Unload
			assetBundle.Unload(false);
		}else{
			lbl_Count.text = "Error = " + url;
		}

		printData = false;
		// The WWW is released before LoadNextBundle, which starts a new download and replaces the
		// shared www field.
		www.Dispose();
		LoadNextBundle();
	}
	
	public void StartGame(){ 
		gameObject.SetActive(false);	
	}
}
