/*
 * Wraps a NavMeshAgent so callers can start moves with MoveTo and hear about them through the
 * callback stored by Init: code 1 when a move starts, and code 2 when Update judges it finished.
 * Init must run before MoveTo, because MoveTo calls the callback straight away. Finishing a move
 * clears the path and sets currentDestination to (-999,-999,-999). StopMovement and disabling the
 * agent set the action to Idle, but they leave the moving flag as it is and send no event.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class MovAgent : MonoBehaviour
{
	public delegate void TriggerEventDelegate (int eventCode);
	protected TriggerEventDelegate onTriggerEvent;

	public Vector3 currentDestination;
	protected Action currentAction;
	private bool moving;
	private float stopDistance;

	private Transform myTransform;
	private NavMeshAgent navAgent;

	protected enum Action {
		Idle,
		Moving
	};

	private void Awake(){
		myTransform = transform;
		navAgent = GetComponent<NavMeshAgent>();
	}

	void Start () {
	}

	public void Init(TriggerEventDelegate callback){
		onTriggerEvent = callback;
	}
	
	// Update is called once per frame
	void Update () {

		// The first check ends a move once it is within the stop distance; the second ends moves that
		// have a stop distance once under 2 units remain.
		if(navAgent.pathStatus == NavMeshPathStatus.PathComplete && navAgent.remainingDistance <= stopDistance && moving){
			OnFinishMovement();
		}else if(navAgent.pathStatus == NavMeshPathStatus.PathComplete && navAgent.remainingDistance < 2f && stopDistance > 0f && moving){
			OnFinishMovement();
		}
	}

	void FixedUpdate(){

	}

	/// <summary>
	/// A stoppingDistance of 0 ends the move only when the remaining distance reaches 0. With 0.5,
	/// the second check in Update already ends the move at 1.9 units left.
	/// </summary>
	public void MoveTo(Vector3 targetPos, float stoppingDistance=0, bool updateRotation=true){
		if(navAgent == null) return;
		// The agent is switched back on before its stopping distance and destination are set.
		if(!navAgent.enabled){
			navAgent.enabled = true;
		}

		navAgent.updateRotation = updateRotation;

		navAgent.stoppingDistance = stoppingDistance;
		navAgent.destination = targetPos;

		// The move is marked as started before the callback runs, so the callback sees the new
		// state.
		moving = true;
		stopDistance = stoppingDistance;
		OnStartMovement();

		currentDestination = targetPos;
	}

	public void StopMovement(){
		currentAction = Action.Idle;

		if(navAgent.enabled.Equals(true)){
			navAgent.Stop();
			navAgent.ResetPath();
		}
	}
	
	public bool NavAgentEnable {
		get {
			return navAgent.enabled;
		}
		set {
			if(navAgent == null) return;

			navAgent.enabled = value;

			// Turning the agent on resumes its path. Turning it off marks the action as Idle but
			// does not end the move or send code 2.
			if(value == true){
				navAgent.Resume();
			}else{
				currentAction = Action.Idle;
			}
		}
	}

	public bool NavAgentRotation {
		get {
			return navAgent.updateRotation;
		}
		set {
			navAgent.updateRotation = value;
		}
	}
	
	public Vector3 Destination {
		get {
			return navAgent.destination;
		}
	}
	
	public float Speed {
		get {
			return navAgent.speed;
		}
		set {
			navAgent.speed = value;
		}
	}
	
	private void OnStartMovement(){
		currentAction = Action.Moving;
		onTriggerEvent(1);
	}
	
	private void OnFinishMovement(){
		moving = false;
		currentAction = Action.Idle;
		if(navAgent.enabled){
			navAgent.ResetPath();
		}
		
		currentDestination = new Vector3(-999,-999,-999);
		onTriggerEvent(2);
	}
}
