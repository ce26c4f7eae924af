/*
 * Sets up a child Buzzsaw. Start casts a ray forward against the Ground and Wall layers to measure
 * how far the saw may travel, then initializes the saw and hides it. Each trigger plays the
 * Trigger animation, resets the cooldown, and plays the animation again half a second later.
 */
using UnityEngine;
using System.Collections;

public class BuzzsawTrapBehaviour : TrapBehaviour {

    private Vector3 sawPos;
    private Buzzsaw saw;

    public float sawSpeed = 20;

    // Use this for initialization
    void Start()
    {
        base.Start();

        Vector3 trapPos = myTransform.position;

        RaycastHit raycastInfo;
        LayerMask layerMask = 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Wall");
        bool raycastHit = Physics.Raycast(myTransform.position, myTransform.forward, out raycastInfo, 100.0f, layerMask);

        saw = GetComponentInChildren<Buzzsaw>();
        sawPos = saw.transform.localPosition;

        // A ray that misses leaves the hit point at the origin, so a zero-length point gives a
        // travel distance of 0.
        if(raycastInfo.point.magnitude > 0.0f)
            saw.Init(trapId, damage, sawSpeed, Vector3.Distance(trapPos, raycastInfo.point));
        else
            saw.Init(trapId, damage, sawSpeed, 0.0f);

        saw.gameObject.SetActive(false);
        saw.audioPlayer.PlayAudio(0, false);
    }

    // Update is called once per frame
    void Update () {
        base.Update();
        if (CheckTrigger()) 
        {
            animationControl.Play("Trigger");
            currentCooldown = cooldown;
            StartCoroutine("SawTrap");
        }
	}

    private IEnumerator SawTrap()
    {
        yield return new WaitForSeconds(0.5f);
        animationControl.Play("Trigger");
    }
}
