/*
 * Applies a timed effect, chosen by type name, to the object it is added to. Only "slow" has an
 * effect, and only when an Enemy sits on the same object. Init applies the effect and starts the
 * countdown. Update cancels it after duration seconds unless duration is -1, and CancelEffect
 * reverts the effect and removes the component.
 */
using UnityEngine;

public class StatusEffect : MonoBehaviour
{
	// Type == slow
	public string type;
	public int duration;
	private int amounti;
	private float amountf;
	private float speedTaken;
	
	private bool initialized = false;
	private float timeLeft;

	public Enemy enemy;
	public Player player;

	private void Awake(){
		enemy = GetComponent<Enemy>();
		player = GetComponent<Player>();
	}

	void Update() {
		if(!initialized){
			return;
		}

		// -1 Mean Instant Cast
		if(duration != -1){
			timeLeft -= Time.deltaTime;
			if(timeLeft <= 0){
				CancelEffect();
			}
		}
	}

	public void Init(string t, int dur, int amti=0, float amtf=0){
		initialized = true;
		
		type = t;
		amounti = amti;
		amountf = amtf;
		duration = dur;

		timeLeft = duration;

		switch(t){
		case "slow" :
			if(enemy != null){
				FxSlow(true);
			}
			break;
		}
	}

	public void CancelEffect(){
		initialized = false;

		switch(type){
		case "slow":
			if(enemy != null){
				FxSlow(false);
			}
			break;
		}

		Destroy(this);
	}

	#region Effect Code
	/// <summary>
	/// With a fraction, MoveSpeed 10 and amountf 0.25 take 2.5. That amount is stored so the
	/// removal adds back exactly 2.5, even if the speed changed in between. Otherwise, the whole
	/// amounti is subtracted and later added back.
	/// </summary>
	private void FxSlow(bool apply){
		if(amountf != 0f){
			if(apply){
				speedTaken = enemy.MoveSpeed * amountf;
				enemy.MoveSpeed -= speedTaken;
			}else{
				enemy.MoveSpeed += speedTaken;
			}
		}else{
			if(apply){
				enemy.MoveSpeed -= amounti;
			}else{
				enemy.MoveSpeed += amounti;
			}
		}
	}
	#endregion
}
