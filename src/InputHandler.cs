using UnityEngine;

/// <summary>
/// Turns keys and mouse or touch rays into calls on the game, player and trap handler. It does
/// nothing while input is off or the game is paused.
/// </summary>
public class InputHandler : MonoBehaviour
{
	public bool playerHold = false;
	
	public bool allowInput = true;
	
	private int layerGround;
	private int layerUnits;
	private int layerTraps;
	private int layerNodes;
	private int layerDirectionalArrows;
	
	private LayerMask layerGui;
	
	private GameController game;
	private TrapHandler trapHandler;
	
	private Camera mainCamera;
	private Camera guiCamera;
	
	private LayerMask rayMask = 0;
	
	private CameraDrag camDrag;
	
	private string mouseState = string.Empty;
	private bool mouseDown;

	void Awake()
	{
		game = GetComponent<GameController>();
		trapHandler = GetComponent<TrapHandler>();
		if (!mainCamera)
			mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
			
		camDrag = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.GetComponent<CameraDrag>();
		
		if (!guiCamera)
			guiCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
			
		// A layer field is only looked up while it is still 0, so a value set beforehand is kept.
		if (layerGround == 0)
			layerGround = LayerMask.NameToLayer("Ground");
		if (layerUnits == 0)
			layerUnits = LayerMask.NameToLayer("Units");
		if (layerTraps == 0)
			layerTraps = LayerMask.NameToLayer("Traps");
		if (layerNodes == 0)
			layerNodes = LayerMask.NameToLayer("Nodes");
		if (layerDirectionalArrows == 0)
			layerDirectionalArrows = LayerMask.NameToLayer("DirectionalArrows");
		
		if (layerGui == 0)
			layerGui = 1 << LayerMask.NameToLayer("GUI");
	}
	
	void Start()
	{
		// Built in Start so the layer indices from Awake are already resolved.
		rayMask = (1 << layerGround) | (1 << layerUnits) | (1 << layerNodes) | (1 << layerTraps) | (1 << layerDirectionalArrows);
	}
	
	void Update()
	{
		if (allowInput && !GameController.isPaused)
		{
			//Attack
			if (Input.GetButtonDown("Attack"))
				game.player.Attack();
			
			//Pause
			if (Input.GetButtonDown("Pause"))
				game.guiController.OnClickOption();
				
			//Start skill 1
			if (Input.GetButtonDown("Skill1"))
				game.player.Skill1();
			
			//Start skill 2
			if (Input.GetButtonDown("Skill2"))
				game.player.Skill2();
			
			//Release wave
			if (Input.GetButtonDown("ReleaseWave"))
				game.guiController.OnClickReleaseWave();
			
			//Use potion 1
			if (Input.GetButtonDown("MPPotion"))
				game.guiController.OnClickMpPotion();
				
			//Use potion 2
			if (Input.GetButtonDown("HPPotion"))
				game.guiController.OnClickHpPotion();
			
			//Rotate CCW
			if (Input.GetButtonDown("TurnCamLeft"))
				camDrag.RotateCamLeft();
			
			//Rotate CW
			if (Input.GetButtonDown("TurnCamRight"))
				camDrag.RotateCamRight();
			
			//Select trap
			if (Input.GetButtonDown("Trap1"))
				trapHandler.OnPressTrap(1);
			if (Input.GetButtonDown("Trap2"))
				trapHandler.OnPressTrap(2);
			if (Input.GetButtonDown("Trap3"))
				trapHandler.OnPressTrap(3);
			if (Input.GetButtonDown("Trap4"))
				trapHandler.OnPressTrap(4);
			if (Input.GetButtonDown("SellTrap"))
				game.guiController.OnClickRemoveTrap();
		}
	}
	
	/// <summary>
	/// Mouse input is polled in FixedUpdate, so the press states below advance once per physics
	/// step.
	/// </summary>
	void FixedUpdate()
	{
		if (allowInput && !GameController.isPaused)
			HandleInput2();
	}

	void OnClickGround(Vector3 hitPoint)
	{
				game.player.MoveTo(hitPoint);
	}

	void OnPressDirectionalArrows(Vector3 hitPoint)
	{
		//Rotate trap if in placing status
		trapHandler.OnRotatePlacingTrap(hitPoint);
	}

	void OnReleaseDirectionalArrows()
	{
		//Release rotate trap
		trapHandler.OnReleaseRotateTrap();
	}

	void OnClickUnit(GameObject unitGo)
	{
		Enemy unit = unitGo.GetComponent<Enemy>();
		if (unit != null)
		{
			game.player.OnClickOnEnemy(unit);
		}
	}
	
	void OnClickTrap(GameObject trapGo)
	{
		trapHandler.OnClickTrap(trapGo);
	}
	
	public void OnClickOnNothing()
	{
		//Clear any trap selection
		trapHandler.ClearTrapSelection();
	}
	
	void OnClickNode(GameObject tileGo)
	{
		GridNode node = tileGo.GetComponent<GridNode>();
		trapHandler.OnClickNode(node);
	}

	void OnHoverNode(GameObject tileGo)
	{
		GridNode node = tileGo.GetComponent<GridNode>();
		trapHandler.OnHoverNode(node);
	}
	
	void OnHoverScene(Vector3 hitPoint)
	{
		trapHandler.OnHoverScene(hitPoint);
	}
	
	void OnClearHover()
	{
	}

	public void OnClickDirection(Vector3 point, TouchPhase phase)
	{
		if (phase == TouchPhase.Began || phase == TouchPhase.Moved)
		{
			//On pressing
			game.player.OnClickDirection(point, "press");
		}
		else if (phase == TouchPhase.Ended)
		{
			//On releasing
			game.player.OnClickDirection(point, "release");
		}
	}
	
	public void OnClickDirection2(Vector3 point, string state)
	{
		if (state == "Began" || state == "Hold")
		{
			//On pressing
			game.player.OnClickDirection(point, "press");
		}
		else if (state == "Ended")
		{
			//On releasing
			game.player.OnClickDirection(point, "release");
		}
	}
	
	void HandleInput()
	{	
		foreach (Touch touch in Input.touches)
		{
			//Check if the mouse is hovering on GUI elements
			if (CheckMouseOnGui(touch.position))
			{
				OnClearHover();
			}
			else
			{
				Ray ray = mainCamera.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 500, rayMask))
				{
					// Phase before ended in order to show the result asap (blue area instead of red area)
					if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
					{
						if (hit.collider.gameObject.layer == layerGround)
						{
							OnClickGround(hit.point);
						}
						else if (hit.collider.gameObject.layer == layerDirectionalArrows)
						{
							OnPressDirectionalArrows(hit.point);
						}

						// On touch, a node is selected when the touch begins. The mouse path
						// selects on release.
						if (touch.phase == TouchPhase.Began)
						{
							if (hit.collider.gameObject.layer == layerNodes)
								OnClickNode(hit.collider.gameObject);
						}

						else if (touch.phase == TouchPhase.Moved)
						{
							if (hit.collider.gameObject.layer == layerNodes)
								OnHoverNode(hit.collider.gameObject);
							else
								OnClearHover();
						}
					}

					else if (touch.phase == TouchPhase.Ended)
					{
						if (hit.collider.gameObject.layer == layerUnits)
						{
							OnClickUnit(hit.collider.gameObject);
						}
						else if (hit.collider.gameObject.layer == layerTraps)
						{
							OnClickTrap(hit.collider.gameObject);
						}
						else
						{
							OnReleaseDirectionalArrows();
						}
					}
				}
				else
				{
					OnClickOnNothing();
				}
				
				//Control character direction, no matter if the raycast hit the ground or not
				if (hit.collider != null)
				{
					OnClickDirection(hit.point, touch.phase);
				}
				else
				{
					//If raycast doesn't have anything from the rayMask in its way
					//use an arbitrary distant position in the ray direction to calculate the direction vector
					OnClickDirection(ray.GetPoint(20), touch.phase);
				}
			}
		}
	}
	
	void HandleInput2()
	{		
		//Get state of mouse
		mouseDown = Input.GetMouseButton(0);
			
		// The state moves from Empty or Over to Began on press, then to Hold while held, then to
		// Ended on release. Anything else is Over. Ended is not a starting state for a press, so
		// it is cleared at the end of this method.
		if ((mouseState == string.Empty || mouseState == "Over") && mouseDown)
			mouseState = "Began";
		else if ((mouseState == "Began" || mouseState == "Hold") && mouseDown)
			mouseState = "Hold";
		else if ((mouseState == "Began" || mouseState == "Hold") && !mouseDown)
			mouseState = "Ended";
		else
			mouseState = "Over";
		
		//Check if the mouse is hovering on GUI elements
		if (!CheckMouseOnGui(Input.mousePosition))
		{
			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 500, rayMask))
			{
				if (mouseState == "Began" || mouseState == "Hold")
				{
					//On click ground or direction arrow
					if (hit.collider.gameObject.layer == layerGround)
					{
						OnClickGround(hit.point);
					}
					else if (hit.collider.gameObject.layer == layerDirectionalArrows)
					{
						OnPressDirectionalArrows(hit.point);
					}
					
					// While held over anything but a node, the node hover is cleared.
					if (mouseState == "Hold")
					{
						if (hit.collider.gameObject.layer != layerNodes)
							OnClearHover();
					}
				}
				else if (mouseState == "Ended")
				{
					// Nodes, units and traps are selected on release, not on press.
					if (hit.collider.gameObject.layer == layerNodes)
					{
						OnClickNode(hit.collider.gameObject);
					}
					else if (hit.collider.gameObject.layer == layerUnits)
					{
						OnClickUnit(hit.collider.gameObject);
					}
					else if (hit.collider.gameObject.layer == layerTraps)
					{
						OnClickTrap(hit.collider.gameObject);
					}
					else
					{
						OnReleaseDirectionalArrows();
					}
				}
				else if (mouseState == "Over" && hit.collider.gameObject.layer == layerNodes)
				{
					OnHoverNode(hit.collider.gameObject);
				}
			}
			else if (mouseState == "Began" || mouseState == "Hold")
			{
				OnClickOnNothing();
			}
			
			// Ended is included so the player gets a "release" as well as the "press" calls.
			if (mouseState == "Began" || mouseState == "Hold" || mouseState == "Ended")
			{
				//Control character direction, no matter if the raycast hit the ground or not
				if (hit.collider != null)
				{
					OnClickDirection2(hit.point, mouseState);
				}
				else
				{
					//If raycast doesn't have anything from the rayMask in its way
					//use an arbitrary distant position in the ray direction to calculate the direction vector
					OnClickDirection2(ray.GetPoint(20), mouseState);
				}
			}
			else if (mouseState == "Over")
			{
				// Scene hover is skipped over nodes, which already get OnHoverNode.
				if (hit.collider != null)
				{
					if (hit.collider.gameObject.layer != layerNodes)
						OnHoverScene(hit.point);
				}
				else
				{
					OnHoverScene(ray.GetPoint(20));
				}
			}
		}
		else
		{
			//If mouse hover on GUI, clear hover state
			if (mouseState == "Began" || mouseState == "Hold")
			{
				OnClearHover();
			}
		}
		
		//Reset mouse state
		if (mouseState == "Ended")
			mouseState = string.Empty;
	}
	
	/// <summary>
	/// Returns true when a ray from the GUI camera hits the GUI layer within 100 units. With no GUI
	/// camera every point counts as scene.
	/// </summary>
	public bool CheckMouseOnGui(Vector3 screenPoint)
	{
		//Check if the GUI camera is available
		if (guiCamera == null)
			return false;
			
		Ray ray = guiCamera.ScreenPointToRay(screenPoint);
		RaycastHit hit;  
		if(Physics.Raycast(ray, out hit, 100f, layerGui))
		{
			//If we hit some GUI elements
			return true;
		}
		
		return false;
	}
}
