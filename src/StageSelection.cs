/*
 * Polls the back button and twelve stage buttons each frame, either sending GameMaster to the main
 * menu or setting levelToLoad and calling ToStage. Stage 1 ignores its lock. The other stages
 * respond only while their StButStars is unlocked. Presses in the same frame are handled in order,
 * so every pressed, unlocked button sets levelToLoad and calls ToStage in turn.
 */
using UnityEngine;

public class StageSelection : MonoBehaviour {

	public GUI_ButtonSmall backBut;

	/// <summary>
	/// Each sNN button pairs with stbNN, which holds that stage's lock state. The suffix is the
	/// levelToLoad value.
	/// </summary>
	public GUI_ButtonSmall s01;
	public StButStars stb01;

	public GUI_ButtonSmall s02;
	public StButStars stb02;
	
	public GUI_ButtonSmall s03;
	public StButStars stb03;
	
	public GUI_ButtonSmall s04;
	public StButStars stb04;
	
	public GUI_ButtonSmall s05;
	public StButStars stb05;
	
	public GUI_ButtonSmall s06;
	public StButStars stb06;
	
	public GUI_ButtonSmall s07;
	public StButStars stb07;
	
	public GUI_ButtonSmall s08;
	public StButStars stb08;
	
	public GUI_ButtonSmall s09;
	public StButStars stb09;
	
	public GUI_ButtonSmall s10;
	public StButStars stb10;
	
	public GUI_ButtonSmall s11;
	public StButStars stb11;
	
	public GUI_ButtonSmall s12;
	public StButStars stb12;


 	private GameMaster gmObject;

	void Start () {
		// Found by name, so the scene needs a GameObject called GameMaster with a GameMaster
		// component.
		gmObject = GameObject.Find("GameMaster").GetComponent<GameMaster>();
	}

	void Update(){

		if(backBut.isPressed){
			gmObject.ToMainMenuNM();
		}
		// The first stage has no lock check, so it can be entered from the start.
		if(s01.isPressed){
			gmObject.levelToLoad = 1;
			gmObject.ToStage();
		}
		// isLocked is read fresh each frame, so a locked stage ignores presses.
		if(s02.isPressed && !stb02.isLocked){
			gmObject.levelToLoad = 2;
			gmObject.ToStage();
		}
		if(s03.isPressed && !stb03.isLocked){
			gmObject.levelToLoad = 3;
			gmObject.ToStage();
		}
		if(s04.isPressed && !stb04.isLocked){
			gmObject.levelToLoad = 4;
			gmObject.ToStage();
		}
		if(s05.isPressed && !stb05.isLocked){
			gmObject.levelToLoad = 5;
			gmObject.ToStage();
		}
		if(s06.isPressed && !stb06.isLocked){
			gmObject.levelToLoad = 6;
			gmObject.ToStage();
		}
		if(s07.isPressed && !stb07.isLocked){
			gmObject.levelToLoad = 7;
			gmObject.ToStage();
		}
		if(s08.isPressed && !stb08.isLocked){
			gmObject.levelToLoad = 8;
			gmObject.ToStage();
		}
		if(s09.isPressed && !stb09.isLocked){
			gmObject.levelToLoad = 9;
			gmObject.ToStage();
		}
		if(s10.isPressed && !stb10.isLocked){
			gmObject.levelToLoad = 10;
			gmObject.ToStage();
		}
		if(s11.isPressed && !stb11.isLocked){
			gmObject.levelToLoad = 11;
			gmObject.ToStage();
		}
		if(s12.isPressed && !stb12.isLocked){
			gmObject.levelToLoad = 12;
			gmObject.ToStage();
		}

	}
}
