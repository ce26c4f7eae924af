using UnityEngine;

public class CannonTrapBehaviour : TrapBehaviour {

    public AudioPlayer audioPlayer;
    private Vector3 rockPos;
    private CannonBall ball;

    public float ballSpeed = 20;

    // Use this for initialization
    void Start()
    {
        base.Start();
        audioPlayer.PlayAudio(0, false);

        Vector3 trapPos = myTransform.position;

        RaycastHit raycastInfo;
        LayerMask layerMask = 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Wall");
        bool raycastHit = Physics.Raycast(myTransform.position, myTransform.forward, out raycastInfo, 100.0f, layerMask);

        ball = GetComponentInChildren<CannonBall>();
        rockPos = ball.transform.localPosition;
        // With no hit, the ball travels the full 100 units of the ray.
        ball.Init(trapId, damage, ballSpeed, raycastHit ? Vector3.Distance(trapPos, raycastInfo.point) : 100.0f, effectValue);
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        if (CheckTrigger())
        {
            audioPlayer.PlayAudio(1, false);
            animationControl.Play("Trigger");
            currentCooldown = cooldown;
        }
    }
}
