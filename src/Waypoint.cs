/*
 * A trigger volume that sends roaming enemies on to another waypoint. When an enemy that is
 * allowed to move and has no target enters, the waypoint waits a random 0.2–0.3 s, picks one of
 * the nextPoint entries at random, and moves the agent to a random spot inside that point's range.
 * If the chosen point has no Waypoint, the spot is within 1.5 units of it instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Waypoint : MonoBehaviour {

	public List<Transform> nextPoint = new List<Transform>();
	public Vector4 range;

	void Start () {
		range.x = gameObject.collider.bounds.extents.x;
		range.y = -1*(gameObject.collider.bounds.extents.x);
		range.z = gameObject.collider.bounds.extents.z;
		range.w = -1*(gameObject.collider.bounds.extents.z);
		// With bounds extents of x 5 and z 2, range becomes (3.5, -3.5, 1.4, -1.4). x and y hold
		// the plus and minus x limits and z and w the z limits, scaled to 70% of the extents.
		range = range*0.7f;
	}

	void OnTriggerEnter(Collider other){
		if(other.tag == "Enemy"){
			Enemy enemy = other.gameObject.GetComponent<Enemy>();

			if(enemy.allowMove && enemy.CurrentTarget == null){
				MovAgent agent = other.gameObject.GetComponent<MovAgent>();
				if(agent != null && agent.NavAgentEnable){
					StartCoroutine("SetDestiny", agent);
				}
			}
		}
	}

	private IEnumerator SetDestiny(MovAgent agent){
		float time = Random.Range(0.2f, 0.3f);
		yield return new WaitForSeconds(time);

		Enemy enemy = agent.GetComponent<Enemy>();
		// The enemy is checked again after the delay, since it may have died while waiting.
		if(!enemy.dead){
			int pointId = 0;
			
			if(nextPoint.Count > 1){
				// The integer form of Random.Range excludes the upper value, so any index from 0
				// to Count-1 can be picked.
				pointId = Random.Range(0, nextPoint.Count);
			}else{
				pointId = 0;
			}
			
			Waypoint point = nextPoint[pointId].GetComponent<Waypoint>();
			Vector3 offset;
			if(point){
				offset = new Vector3(Random.Range(point.range.y, point.range.x), 0,
				                     Random.Range(point.range.w, point.range.z));
			}else{
				offset = new Vector3(Random.Range(-1.5f, 1.5f), 0, Random.Range(-1.5f, 1.5f));
			}
			
			Vector3 newPos = offset + nextPoint[pointId].position;
			
			agent.MoveTo(newPos, 0);
		}
		
		yield break;
	}
}
