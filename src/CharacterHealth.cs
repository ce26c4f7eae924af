/*
 * Tracks a character's health and mana as floats, regenerates both every frame while canRegen is
 * set, and drives a BlinkFx component for hit flashes and a steady blink under 30% health. Init
 * must run before any damage arrives, because it stores the callback that OnAttacked and
 * CheckDeath call: code 1 with the damage for each hit, and code 2 once on death. The dead flag is
 * set in CheckDeath and cleared only by Reset, which also refills both pools.
 */
using UnityEngine;

public class CharacterHealth : MonoBehaviour
{
	public delegate void CharEventDelegate (GameObject other, int eventCode, int amount);
	protected CharEventDelegate onAttackedEvent;
	
	public bool invulnerable = false;
	public bool canRegen = true;

	public int threat = 10;

	private float currentHp;
	private float healthRegenRate;
	private int totalHp;
	private bool lowHp = false;

	private float currentMp;
	private float manaRegenRate;
	private int totalMp;

	private bool dead;

	private BlinkFx blink;

	[HideInInspector]
	public Transform myTransform;
	
	private void Awake(){
		myTransform = transform;
		
		blink = gameObject.GetComponent<BlinkFx>();
	}
	
	public void Init(CharEventDelegate callback, int hpTotal, int mpTotal, float manaRegen){
		onAttackedEvent = callback;
		
		totalHp = hpTotal;
		currentHp = totalHp;
		
		totalMp = mpTotal;
		currentMp = totalMp;
		manaRegenRate = manaRegen;
	}

	// Update is called once per frame
	void Update () {

		// Regeneration stops at the maximum: with totalMp 50, currentMp 49.8 and rate 1 over a 0.5
		// s frame, the value reaches 50.3 and is clamped to 50.
		if(canRegen){
			if(currentMp < totalMp){
				if(manaRegenRate > 0){
					currentMp += manaRegenRate * Time.deltaTime;
					
					if(currentMp > totalMp){
						currentMp = totalMp;
					}
				}
			}
			
			if(currentHp < totalHp){
				if(healthRegenRate > 0){
					currentHp += healthRegenRate * Time.deltaTime;
					if(currentHp > totalHp){
						currentHp = totalHp;
					}
				}
			}
		}

		// With totalHp 100, any value under 30 restarts the blink every frame. At 30 or more, the
		// blink is stopped only if it is the constant kind.
		if(currentHp < totalHp*0.3f){
			if(blink){
				blink.StartBlink(false, 0.5f);
			}
		}else if(blink && blink.constBlink){
			blink.StopBlink();
		}
	}
	
	public void OnAttacked(GameObject enemy, int dmg){
		
		if(dead){
			return;
		}
		
		if(!invulnerable){ 
			currentHp -= dmg; 
			
			if(blink && !lowHp){
				blink.StartBlink(true, 0.1f);
			}
		}

		// The callback fires even for an invulnerable character, and it reports the full dmg value
		// that was passed in.
		onAttackedEvent(enemy, 1, dmg);
		
		CheckDeath();
	}
	
	public void CheckDeath(){
		// The dead check means code 2 is sent only once, even if later hits or setter calls leave
		// health at 0.
		if(currentHp <= 0 && !dead){
			currentHp = 0;
			dead = true;
			onAttackedEvent(gameObject, 2, 0);
		}
	}

	public void Reset(){
		currentHp = totalHp;
		currentMp = totalMp;
		dead = false;
	}

	public int HealthPoints {
		get {
			// Fractional health is rounded down, so 12.7 is reported as 12.
			return Mathf.FloorToInt(currentHp);
		}
		// The value is clamped to 0..totalHp before the death check, so setting 0 or less kills
		// the character.
		set {
			currentHp = value;
			if(currentHp < 0){
				
				currentHp = 0;
			}else if(currentHp > totalHp){
				currentHp = totalHp;
			}
		
			CheckDeath();
		}
	}

	public float HealthPercent {
		get {
			return currentHp/totalHp;
		}
	}

	public float ManaPercent{
		get{
			return currentMp/totalMp;
		}
	}
	
	public bool IsAlive {
		get {
			// This reads health, not the dead flag, so after Reset it is true again.
			return currentHp > 0;
		}
	}
	
	public float ManaPoints {
		get {
			return currentMp;
		}
		set {
			currentMp = value;
			
			if(currentMp < 0){
				currentMp = 0;
			}else if(currentMp > totalMp){
				currentMp = totalMp;
			}
		}
	}
	
	public float HealthRegen {
		get {
			return healthRegenRate;
		}
		set {
			healthRegenRate = value;
		}
	}
	
	public float ManaRegen {
		get {
			return manaRegenRate;
		}
		set {
			manaRegenRate = value;
		}
	}
	
	public int TotalHealthPoints {
		get {
			return totalHp;
		}
	}
	
	public int TotalManaPoints {
		get {
			return totalMp;
		}
	}

}
