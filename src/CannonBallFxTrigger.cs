/*
 * ShootBall plays the smoke particles and fires the CannonBall component that Start looks up.
 */
using UnityEngine;

public class CannonBallFxTrigger : MonoBehaviour
{
    private CannonBall ball;
    public GameObject cannonBall;
    public GameObject smokeFx;
    
    void Start()
    {
        ball = cannonBall.GetComponent<CannonBall>();
    }

	public void ShootBall() {
		smokeFx.particleSystem.Play();
		ball.Shoot();
	}

}
