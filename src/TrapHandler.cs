/*
 * Runs trap placement and selling for the player. Start resolves the four chosen slots to prefabs,
 * previews and costs, and passes the costs and icons to the GUI. Placement goes from OnPressTrap,
 * which spawns a preview, to OnHoverNode or OnHoverScene, which move it and record previewNode, to
 * OnClickNode. OnClickNode either spawns the trap or, for rotatable traps, shows directional
 * arrows that OnRotatePlacingTrap and OnReleaseRotateTrap finish. RemoveTraps toggles a sell mode
 * in which placed trap colliders are enabled, so OnClickTrap can refund and remove them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrapHandler : MonoBehaviour {

    public TextAsset xmlTraps;
    public GameObject[] trapfabs;
    public GameObject[] trapfabsPreview;
    public Material[] trapsMat;

    public float trapDeployRange;

    public GameObject directionalArrows;

    public Color colorPreviewWall;
    public Color colorPreviewGround;
    public Color colorPreviewUnable;

    /// <summary>
    /// Slot i holds a trap id; a zero means Start fills the slot from PlayerPrefs.
    /// </summary>
    public int[] trapsToUse = new int[4];
    /// <summary>
    /// These parallel trapsToUse, holding the prefab and preview prefab matched to each slot, or
    /// null for an empty slot.
    /// </summary>
    private GameObject[] trapsChosen = new GameObject[4];
    private GameObject[] trapsChosenPreviews = new GameObject[4];
    private GameObject selectedTrap;

    /// <summary>
    /// Colliders of placed traps, kept disabled except in sell mode.
    /// </summary>
    private ArrayList activeTraps = new ArrayList();
    /// <summary>
    /// Per-slot cost handed to the GUI; an empty slot costs 0.
    /// </summary>
    private int[] trapcosts = new int[4];

    [HideInInspector]
    public bool removingTraps = false;

    /// <summary>
    /// Receives event code 1 with each newly placed trap.
    /// </summary>
    public delegate void EventTriggerCallback(GameObject obj, int eventCode);
    public EventTriggerCallback onTriggerEvent;

    //used on previews
    private GridNode.NodeType previewTrapType;

    private GameController game;
    private WaveHandler waveHandler;

    private GUIController guiController;

    private Transform playerTransform;

    //Used for display grid on the scene
    public GridMap map;
    public GridMap map2;
    public GridWall mapWall;

    // Use this for initialization
    void Awake() 
    {
        game = GetComponent<GameController>();
        waveHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
        guiController = GameObject.FindGameObjectWithTag("GuiController").GetComponent<GUIController>();
        map = GameObject.FindGameObjectWithTag("Grid1").GetComponent<GridMap>();
        map2 = GameObject.FindGameObjectWithTag("Grid2").GetComponent<GridMap>();
        mapWall = GameObject.FindGameObjectWithTag("Grid3").GetComponent<GridWall>();
    }

    void Start()
    {
        string[] trapIconsName = new string[4];

        for (int i = 0; i < trapsToUse.Length; i++)
        {
            // Only unset slots are read from PlayerPrefs, so nonzero values already in the array
            // are kept.
            if (trapsToUse[i] == 0) 
            {
                trapsToUse[i] = PlayerPrefs.GetInt(PrefsKeys.SelectedTrapSlot(i.ToString()));    
            }
        }

        for (int i = 0; i < trapsToUse.Length; i++)
        {
            for (int j = 0; j < trapfabs.Length; j++)
            {
                TrapBehaviour trap = trapfabs[j].GetComponent<TrapBehaviour>();

                // Prefab ids are strings, so the slot's integer id is compared as text; a slot
                // value of 3 matches trapId "3". If several prefabs match, the last one found
                // wins.
                if (trap.trapId == trapsToUse[i].ToString())
                {
                    trapsChosen[i] = trapfabs[j];
                    trapIconsName[i] = "Icon_Trap" + trap.trapId;
                    trapsChosenPreviews[i] = trapfabsPreview[j];
                }
            }

            // A slot with no matching prefab shows the empty-slot icon.
            if (trapsChosen[i] == null)
            {
                trapIconsName[i] = "TrapsSlots_Empty Slot";
            }
        }

        int iter = 0;

        foreach (GameObject prefab in trapsChosen)
        {
            if (prefab == null)
            {
                trapcosts[iter] = 0;
                iter++;
            }
            else
            {
                TrapBehaviour trapBehav = prefab.GetComponent<TrapBehaviour>();

                if (trapBehav == null)
                    continue;

                // Init receives the traps XML before Cost is read.
                trapBehav.Init(xmlTraps);
                trapcosts[iter] = trapBehav.Cost;
                iter++;
            }
        }

        GUIController gui = GameObject.Find("GUI").GetComponent<GUIController>();

        gui.SetupCosts(trapcosts);
        gui.SetupIcons(trapIconsName);

        // All trap materials start with the sell colour set to black, the same colour RemoveTraps
        // restores when leaving sell mode.
        foreach (Material mat in trapsMat)
        {
            mat.SetColor("_SellCol", Color.black);
        }
    }

    public void OnClickTrap(GameObject goTrap)
    {
        // Clicks on traps do nothing outside sell mode.
        if (!removingTraps)
        {
            return;
        }

        TrapBehaviour trap = goTrap.GetComponent<TrapBehaviour>();

        if (trap != null)
        {
            // A trap flagged Used refunds 75% of its cost rounded to an int: cost 100 gives 75,
            // and cost 30 gives 22 because Mathf.RoundToInt rounds 22.5 to even. An unused trap
            // refunds its full cost.
            if (trap.Used)
            {
                game.goldAmount += Mathf.RoundToInt(trap.Cost * 0.75f);
            }
            else
            {
                game.goldAmount += trap.Cost;
            }

            game.audioController.PlayAudio("EarnGold");
            trap.RemoveTrap();

            activeTraps.Remove(goTrap.collider);
            // removingTraps is still true here, so this call leaves sell mode.
            RemoveTraps();
        }
    }
    
    /// <summary>
    /// Hides whichever of the two ground grids and the main and auxiliary wall grids are currently
    /// shown.
    /// </summary>
    public void HideAllGrids()
    {
        if (map.activedGrid == true) 
        {
            map.HideAll();
        }

        if (map2.activedGrid == true)
        {
            map2.HideAll();
        }

        if (mapWall.activedGridMain == true)
        { 
            mapWall.HideAllMain();
        }

        if (mapWall.activedGridAux == true)
        {
            mapWall.HideAllAux();
        }
    }

    /// <summary>
    /// trapIndex is 1-based, so button 1 reads trapsChosen[0]. Pressing while a trap is already
    /// selected cancels that selection. A trap costing more than the current gold leaves nothing
    /// selected. Player movement stays locked until ClearTrapSelection releases it.
    /// </summary>
    public void OnPressTrap(int trapIndex)
    {
        if (selectedTrap == null) { // no trap was selected, select trap
            selectedTrap = trapsChosen[trapIndex-1];
            // An empty slot selects nothing.
            if (selectedTrap == null) { return; }
            TrapBehaviour trap = selectedTrap.GetComponent<TrapBehaviour>();
            if (trap.Cost > game.goldAmount) {
                selectedTrap = null;
                return;
            }
            previewTrapType = trap.type;

            guiController.SelectTrap(trapIndex);
            ShowAllNodes(true, trap);

            //set adjust rotation if the trap has the code
            //the rotation will be applied after release the trap at wanted place
            adjustTrapAfterSpawn = trap.allowRotation;

            game.player.AllowMove = false;

            //preview trap spawn
            SpawnTrapPreview(trapsChosenPreviews[trapIndex-1]);
        }
        else { // trap was selected before, unselect it
            ClearTrapSelection();
        }
    }

    /// <summary>
    /// The preview is parked far below the scene at y = -500 until a hover handler moves it.
    /// </summary>
    private void SpawnTrapPreview(GameObject trapToSpawn)
    {
        GameObject go = Instantiate(trapToSpawn) as GameObject;
        draggingPreview = go.transform;
        draggingPreview.position = new Vector3(0, -500, 0);
    }

    /// <summary>
    /// Charges the trap's cost, instantiates it on previewNode and registers it, so it relies on
    /// previewNode having been set by OnHoverNode. Wall traps take the node's yaw, while other
    /// traps keep the preview's rotation, which OnRotatePlacingTrap may have snapped.
    /// </summary>
    private void SpawnTrap()
    {
        TrapBehaviour trap = selectedTrap.GetComponent<TrapBehaviour>();
        game.goldAmount -= trap.Cost;

        Quaternion rot = draggingPreview.rotation;
        if (trap.type == GridNode.NodeType.Wall)
        {
            rot.eulerAngles = new Vector3(rot.eulerAngles.x, previewNode.nodeRotation, rot.eulerAngles.z);
        }

        GameObject go = Instantiate(selectedTrap, previewNode.transform.position, rot) as GameObject;
        previewNode.PlaceTrapOnNode(go, false);

        trap = go.GetComponent<TrapBehaviour>();
        trap.activatedNode = previewNode;

        activeTraps.Add(go.collider);
        // The new trap's collider stays off so it only receives clicks while RemoveTraps has sell
        // mode on.
        go.collider.enabled = false;

        trap.Init(xmlTraps);

        // This destroys the preview, hides the grids and unlocks movement after a short delay.
        ClearTrapSelection();

        if (onTriggerEvent != null)
            onTriggerEvent(go, 1);
    }

    #region trap dragging till reach a node
    /// <summary>
    /// Non-null while a preview is being dragged; the hover, click, rotate and clear handlers all
    /// check it.
    /// </summary>
    private Transform draggingPreview = null;
    /// <summary>
    /// The node under the preview, or null while hovering off the grid; SpawnTrap uses it as the
    /// target.
    /// </summary>
    private GridNode previewNode;

    /// <summary>
    /// Ignored while the directional arrows are shown, so the preview stays on the clicked node
    /// during rotation. Otherwise it snaps the preview onto the node with the node's yaw and tints
    /// it with the ground or wall colour.
    /// </summary>
    public void OnHoverNode(GridNode node)
    {
        if (draggingPreview && !directionalArrows.activeSelf)
        {
            draggingPreview.position = node.transform.position;

            previewNode = node;

            Quaternion rot = Quaternion.identity;

            rot.eulerAngles = new Vector3(rot.eulerAngles.x, previewNode.nodeRotation, rot.eulerAngles.z);

            draggingPreview.rotation = rot;

            if (previewTrapType == GridNode.NodeType.Ground)
                draggingPreview.GetComponentInChildren<Renderer>().material.color = colorPreviewGround;
            else
                draggingPreview.GetComponentInChildren<Renderer>().material.color = colorPreviewWall;
        }
    }

    /// <summary>
    /// Off-grid hover makes the preview follow the point, clears previewNode, and shows the unable
    /// colour.
    /// </summary>
    public void OnHoverScene(Vector3 pos)
    {
        if (draggingPreview && !directionalArrows.activeSelf)
        {
            draggingPreview.position = pos;

            previewNode = null;

            draggingPreview.GetComponentInChildren<Renderer>().material.color = colorPreviewUnable;
        }
    }

    /// <summary>
    /// Does nothing while the directional arrows are shown. Movement returns 0.1 s later through
    /// ReleaseMovement.
    /// </summary>
    public void ClearTrapSelection()
    {
        if (draggingPreview && !directionalArrows.activeSelf)
        {
            HideAllGrids();
            guiController.SelectTrap(0);
            Destroy(draggingPreview.gameObject);
            previewTrapType = GridNode.NodeType.None;
            selectedTrap = null;
            previewNode = null;

            Invoke("ReleaseMovement", 0.1f);

        }
    }

    void ReleaseMovement()
    {
        // A stunned player stays locked.
        if (!game.player.stunned)
        {
            game.player.AllowMove = true;
        }
    }

    /// <summary>
    /// Does nothing without a preview. Rotatable traps wait for the arrows and OnReleaseRotateTrap;
    /// other traps are spawned at once.
    /// </summary>
    public void OnClickNode(GridNode node)
    {
        if (draggingPreview != null)
        {
            if (adjustTrapAfterSpawn)
            {
                ShowDirectionalArrows();
            }
            else 
            {
                SpawnTrap();
                ClearTrapSelection();
            }
        }
    }

    /// <summary>
    /// Set from the selected trap's allowRotation in OnPressTrap.
    /// </summary>
    private bool adjustTrapAfterSpawn = false;

    private void ShowDirectionalArrows()
    {
        directionalArrows.SetActive(true);
        directionalArrows.transform.position = draggingPreview.position;
    }

    /// <summary>
    /// Snaps the preview's yaw to a quarter turn taken from the drag direction, dropping pitch and
    /// roll. For example, a drag at 100 degrees gives 90, 200 gives 180, and 330 gives 0.
    /// </summary>
    public void OnRotatePlacingTrap(Vector3 releasePoint)
    {
        if (draggingPreview == null)
            return;

        Vector3 dragDirection = releasePoint - draggingPreview.position;
                
        Quaternion lookRot = Quaternion.LookRotation(dragDirection);

        Vector3 euler = lookRot.eulerAngles;
        euler.z = 0;
        euler.x = 0;

        // Each range includes its upper edge, so exactly 45 maps to 0 and exactly 135 maps to 90.
        if (euler.y > 45 && euler.y <= 135)
        {
            euler.y = 90;
        }
        else if (euler.y > 135 && euler.y <= 225)
        {
            euler.y = 180;
        }
        else if (euler.y > 225 && euler.y <= 315)
        {
            euler.y = 270;
        }
        else if (euler.y > 315 || euler.y <= 45)
        {
            euler.y = 0;
        }

        lookRot = Quaternion.Euler(euler);

        draggingPreview.rotation = lookRot;
    }

    public void OnReleaseRotateTrap()
    {
        // Runs only while the arrows are up; hiding them first lets the ClearTrapSelection inside
        // SpawnTrap run.
        if (directionalArrows.activeSelf)
        {
            directionalArrows.SetActive(false);
            SpawnTrap();
            ClearTrapSelection();
        }
    }


    /// <summary>
    /// Toggles the grids that match the trap's type and size: size-1 ground traps use map, size-2
    /// ground traps use map and map2, and size-2 wall traps use the main and auxiliary wall grids.
    /// Each grid is hidden if shown and shown otherwise. Any other type and size combination
    /// changes no grid.
    /// </summary>
    private void ShowAllNodes(bool doShow,TrapBehaviour trap) {

        switch (trap.type)
        {
            case GridNode.NodeType.Ground:
                if (trap.Size == 1)
                {
                    if (map.activedGrid == true)
                    {
                        map.HideAll();
                    }
                    else
                    {
                        map.ShowAll(true, false);
                    }
                }
                else if (trap.Size == 2)
                {
                    if (map.activedGrid == true)
                    {
                        map.HideAll();
                    }
                    else
                    {
                        map.ShowAll(false, false);
                    }
                    if (map2.activedGrid == true)
                    {
                        map2.HideAll();
                    }
                    else
                    {
                        map2.ShowAll(true, false);
                    }
                }
                break;
            case GridNode.NodeType.Wall:
                if (trap.Size == 2)
                {
                    if (mapWall.activedGridMain == true)
                    {
                        mapWall.HideAllMain();
                    }
                    else
                    {
                        mapWall.ShowAllMain(false);
                    }
                    if (mapWall.activedGridAux == true)
                    {
                        mapWall.HideAllAux();
                    }
                    else
                    {
                        mapWall.ShowAllAux(true);
                    }
                }
                break;
        }
    }
    #endregion
    #region sell trap
    /// <summary>
    /// Toggles sell mode. Entering requires that no wave is running; it enables the placed trap
    /// colliders and tints trap materials blue. Leaving disables the colliders and restores black.
    /// While a wave runs with sell mode off, the call changes nothing.
    /// </summary>
    public void RemoveTraps()
    {
        if (!removingTraps && !waveHandler.WaveStarted)
        {
            guiController.SelectSell(true);
            removingTraps = true;
            foreach (Collider col in activeTraps)
            {
                if (col == null) return;
                col.enabled = true;
            }

            foreach (Material mat in trapsMat)
            {
                mat.SetColor("_SellCol", Color.blue);
            }
        }
        else if (removingTraps)
        {
            guiController.SelectSell(false);
            removingTraps = false;
            foreach (Collider col in activeTraps)
            {
                if (col == null) return;
                col.enabled = false;
            }

            foreach (Material mat in trapsMat)
            {
                mat.SetColor("_SellCol", Color.black);
            }
        }
    }
    #endregion

    #region Helper method
    /// <summary>
    /// Returns true if the Node is in range of the player.
    /// The node is in range when its vertical distance to the player is within trapDeployRange.
    /// </summary>
    private bool IsNodeInRange(Transform nodeTrans)
    {
        if (playerTransform == null)
        {
            // The player transform is looked up once and cached.
            playerTransform = game.player.transform;
        }

        // Only height is compared; for example, range 2 with the node at y 5 and the player at y
        // 3.5 gives 1.5, which is in range.
        float yDist = Mathf.Abs(nodeTrans.position.y - playerTransform.position.y);

        if (yDist <= trapDeployRange)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

}
