/*
 * Runs the first level's tutorial as a chain of callbacks. Awake registers handlers on the wave
 * handler, camera drag, game controller, trap handler and tutorial GUI, then either offers a
 * repeat popup or starts at once. Setup hides the HUD and starts a camera ride whose events show
 * numbered tooltips. Closing a tooltip advances tooltipIndex and either plays the next camera step
 * or shows the next tooltip, re-enabling HUD parts along the way. From tooltip 7 the player moves
 * freely, and releasing a wave and then attacking close the last tooltips.
 */
using UnityEngine;


public class TutorialLevel1 : MonoBehaviour {
    
    public int delayTooltip;
    public int delayFadeTime;
    [Tooltip("Time before the attack tooltip show after the wave starts.")]
    public int attackTooltipDelayTime;

    /// <summary>
    /// These flags make tooltip closes stop advancing until the wave release, attack or camera drag
    /// they wait for clears them.
    /// </summary>
    private bool waitingWaveRelease;
    private bool waitingAttack;
    private bool waitingCamRotation;

    private GameController game;
    private GUIController guiController;
    private GUITutorial guiTutorial;
    private CameraAnimTrigger camAnim;

    /// <summary>
    /// True while closing a tooltip should play the next camera step; camera event 3 turns it off.
    /// </summary>
    private bool cameraMovement = true; 

    /// <summary>
    /// Number of the tooltip currently shown; it starts at 1 and only grows.
    /// </summary>
    private int tooltipIndex = 1;

    void Awake()
    {
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        GameObject waveHandler = GameObject.FindGameObjectWithTag("WaveHandler");
        WaveHandler wave = waveHandler.GetComponent<WaveHandler>();
        wave.onTriggerEvent = CallbackWaveHandler;

        camAnim = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.GetComponent<CameraAnimTrigger>();
        camAnim.GetComponent<CameraDrag>().onTriggerEvent = CallbackCamDrag;

        if (gameController != null)
        {
            this.game = gameController.GetComponent<GameController>();
            this.game.onTriggerEvent = CallbackGameController;

            gameController.GetComponent<TrapHandler>().onTriggerEvent = CallbackTrapHandler;
            this.game.tutorialActive = true;
        }

        guiTutorial = GameObject.FindGameObjectWithTag("GuiController").GetComponent<GUITutorial>();
        guiController = guiTutorial.GetComponent<GUIController>();
        guiTutorial.onTriggerEvent = CallbackGUITutorial;

        int alreadyDone = PlayerPrefs.GetInt(PrefsKeys.TutorialCompletedLevel(wave.levelId));

        // A stored 1 means the tutorial ran before, so the camera follows the player and the GUI
        // waits for the repeat popup.
        if (alreadyDone == 1)
        {
            camAnim.GetComponent<CameraMove>().followTarget = true;

            guiController.enabled = false;
            guiController.repeatTutorial.Init(OnTutorialPopupEvent);
        }
        else
        {
            Setup();
        }
    }

    public void OnTutorialPopupEvent(int eventCode)
    {
        guiController.enabled = true;

        // Code 1 replays the tutorial; any other code ends it and hands control back to the
        // player.
        if (eventCode == 1)
        {
            Setup();
        }
        else
        {
            game.tutorialActive = false;

            game.GetComponent<InputHandler>().allowInput = true;
            gameObject.SetActive(false);
            this.enabled = false;
            game.player.AllowMove = true;
            camAnim.GetComponent<CameraMove>().followTarget = true;
        }
    }

    private void Setup()
    {
        GameObject waveHandler = GameObject.FindGameObjectWithTag("WaveHandler");
        WaveHandler wave = waveHandler.GetComponent<WaveHandler>();

        guiTutorial.hudActionBtn.SetActive(false);
        guiTutorial.hudBag.SetActive(false);
        guiTutorial.hudMinimap.SetActive(false);
        guiTutorial.hudCamMinimap.SetActive(false);
        guiTutorial.hudPlayerCard.SetActive(false);
        guiTutorial.hudPotions.SetActive(false);
        guiTutorial.hudTrapDock.SetActive(false);
        guiTutorial.hudReleaseWave.SetActive(false);
        guiTutorial.hudSkill1.SetActive(false);
        guiTutorial.hudSkill2.SetActive(false);
        
        // The completed flag is stored when the tutorial starts, not when it ends.
        PlayerPrefs.SetInt(PrefsKeys.TutorialCompletedLevel(wave.levelId), 1);

        if (game.player != null)
            game.player.AllowMove = false;

        StartCameraRide();
    }

    private void StartCameraRide()
    {
        camAnim.GetComponent<CameraMove>().followTarget = false;

        //Starts camera trigger sequence
        camAnim = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.GetComponent<CameraAnimTrigger>();
        // camAnim is looked up again before Init hands it OnCameraAnimationEvent.
        camAnim.Init(OnCameraAnimationEvent);
    }


    /////////////////////////////////////////////
    // Callback from cameraAnim
    /////////////////////////////////////////////


    public void OnCameraAnimationEvent(int eventCode)
    {
        switch (eventCode)
        {
            case 1:

                // Events 1 and 2 only show the current tooltip; the index moves only when that
                // tooltip is closed.
                guiTutorial.ShowTooltipLevel1(tooltipIndex);

                break;
            case 2:

                guiTutorial.ShowTooltipLevel1(tooltipIndex);

                break;
            // Event 3 ends the ride, so later closes go through ShowTooltipByIndex.
            case 3:
                cameraMovement = false;
                guiTutorial.hudPlayerCard.SetActive(true);
                guiTutorial.ShowTooltipLevel1(tooltipIndex);

                break;
        }
    }

    private void ShowTooltipByIndex(int index)
    {
        guiTutorial.ShowTooltipLevel1(index);

        switch (index)
        {
            case 5: //Traps tooltip

                guiTutorial.hudTrapDock.SetActive(true);

                break;

            case 7:

                guiTutorial.hudMinimap.SetActive(true);
                guiTutorial.hudCamMinimap.SetActive(true);

                guiTutorial.ShowTooltipEvent(GUITutorial.EventTriggerType.Minimap);
                guiTutorial.HideTooltipEvent(GUITutorial.EventTriggerType.Minimap, delayTooltip);

                // From here the wave-release wait stops tooltip closes from advancing, and control
                // and camera follow are handed back.
                waitingCamRotation = true;
                waitingWaveRelease = true;

                guiTutorial.hudReleaseWave.SetActive(true);

                if (game.player != null)
                    game.player.AllowMove = true;

                camAnim.GetComponent<Animation>().enabled = false;
                camAnim.GetComponent<CameraMove>().followTarget = true;

                game.GetComponent<InputHandler>().allowInput = true;

                break;
        }
    }

    private void ShowAttackTooltip()
    {
        waitingAttack = true;

        guiTutorial.hudActionBtn.SetActive(true);
        // The action button and potions appear together with the attack tooltip, number 8.
        guiTutorial.hudPotions.SetActive(true);

        guiTutorial.ShowTooltipLevel1(8);
    }


    /////////////////////////////////////////////
    // Callbacks from GUITutorial and GUICtrl
    /////////////////////////////////////////////


    public void CallbackGUITutorial(GameObject obj, int eventCode)
    {
        switch (eventCode)
        {
            case 1:

                guiTutorial.HideTooltipLevel1(tooltipIndex, delayFadeTime);

                // The index is raised before the waiting checks, so a close during a wait still
                // counts.
                tooltipIndex++;

                if (waitingAttack)
                    return;

                if (waitingWaveRelease)
                    return;

                // Example: with 10 entries in tooltipL1, closing tooltip 9 raises the index to 10
                // and nothing further is shown.
                if (tooltipIndex < guiTutorial.tooltipL1.Length)
                {
                    if (cameraMovement)
                    {
                        camAnim.PlayNextAnim();
                    }
                    else
                    {
                        ShowTooltipByIndex(tooltipIndex);
                    }
                }

                break;
        }
    }

    public void CallbackCamDrag(GameObject obj, int eventCode)
    {
        switch (eventCode)
        {
            case 1:

                // Either drag event hides the minimap hint once, and only while it is awaited.
                if (waitingCamRotation)
                {
                    waitingCamRotation = false;

                    guiTutorial.HideTooltipEvent(GUITutorial.EventTriggerType.Minimap, 0);
                }

                break;
            case 2:

                if (waitingCamRotation)
                {
                    waitingCamRotation = false;

                    guiTutorial.HideTooltipEvent(GUITutorial.EventTriggerType.Minimap, 0);
                }

                break;
        }
    }

    public void CallbackGameController(GameObject obj, int eventCode)
    {
        guiTutorial.CallbackGameController(obj, eventCode);

        switch (eventCode)
        {
            case 1:

                // Code 1 routes player events here and freezes the player and camera follow; code
                // 2 stores skill 1 as unlocked for the current hero.
                game.player.onTriggerEvent = CallbackPlayer;
                game.player.AllowMove = false;
                camAnim.GetComponent<CameraMove>().followTarget = false;

                break;
            case 2:

                PlayerPrefs.SetInt(PrefsKeys.Skill1StatusByHero(CharController.heroId.ToString()), 1);

                break;
        }
    }

    public void CallbackTrapHandler(GameObject obj, int eventCode)
    {
        // Trap handler events are only forwarded to the GUI.
        guiTutorial.CallbackTrapHandler(obj, eventCode);
    }

    public void CallbackWaveHandler(GameObject obj, int eventCode)
    {
        switch (eventCode)
        {
            case 2:

                if (waitingWaveRelease)
                {

                    // Skips a tooltip the player has not closed yet so the index catches up before
                    // the attack tooltip; 8 is the attack tooltip. The flag is still set, so the
                    // close does not show the next tooltip itself.
                    if (tooltipIndex < 8)
                    {
                        CallbackGUITutorial(null, 1);
                    }

                    waitingWaveRelease = false;

                    // Invoke takes seconds, so the attack tooltip appears attackTooltipDelayTime
                    // seconds after the release.
                    Invoke("ShowAttackTooltip", this.attackTooltipDelayTime);
                }
                else
                {
                    WaveHandler w = obj.GetComponent<WaveHandler>();

                    // Outside the tutorial wait, wave 2 unlocks skill 1 and shows its hint.
                    if (w.WaveCurrentNum == 2)
                    {
                        game.player.UnlockedSkill1 = true;

                        guiTutorial.hudSkill1.SetActive(true);

                        guiTutorial.ShowTooltipEvent(GUITutorial.EventTriggerType.Skill1);
                        guiTutorial.HideTooltipEvent(GUITutorial.EventTriggerType.Skill1, delayTooltip);
                    }
                }

                break;
        }
    }

    public void CallbackPlayer(GameObject obj, int eventCode)
    {
        guiTutorial.CallbackPlayer(obj, eventCode);

        switch (eventCode)
        {
            case 1:

                if (waitingAttack)
                {
                    // Example: with attack tooltip 8 open and the index at 8, the forced close
                    // hides it and raises the index to 9. waitingAttack is still true at that
                    // point, so the close shows nothing further.
                    if (tooltipIndex < 9)
                    {
                        CallbackGUITutorial(null, 1);
                    }
                    waitingAttack = false;
                }

                break;
        }
    }
}
