using UnityEngine;
using System.Collections;

/// <summary>
/// Loads one content package from the data folder and spawns its main asset.
/// </summary>
public class LoadAssetBundle : MonoBehaviour {

	public string assetName;
	public int version;
	
	private string bundleURL;
	
	// Use this for initialization
	void Start () {
		if(Application.isEditor){
			bundleURL = "file://" + Application.dataPath + "/" + assetName + ".unity3d";
		}else{
			bundleURL = Application.dataPath + "/" + assetName + ".unity3d";
		}
		
		StartCoroutine (DownloadAndCache ());
	}
	
	// Load Asset
	private IEnumerator DownloadAndCache () {
		// Wait for the caching system to be ready
		while(!Caching.ready) {
			yield return null;
		}
		
		// Load the AssetBundle from the Cache - or Download it if it's not already present
		using(WWW www = WWW.LoadFromCacheOrDownload (bundleURL, version)) {
			yield return www;
			
			if(www.error != null) {
				throw new System.Exception("WWW download had an error:" + www.error);
			}

			AssetBundle bundle = www.assetBundle;

			Instantiate(bundle.mainAsset);

			// Unload
			bundle.Unload(false);
		}
	}
}
