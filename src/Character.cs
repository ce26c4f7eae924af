/*
 * Base component that caches its Animator, AudioSource and NavMeshAgent on Awake, turns numeric
 * character events into overridable movement hooks, and turns animationControl's transform about
 * the vertical axis only.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    public Animation animationControl;

    protected UnityEngine.NavMeshAgent navAgent;
    protected Transform myTransform;
    protected AudioSource audioSource;
    protected Animator anim;
    public float animationFade = 0.1f;

    void Awake()
    {
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        animationControl.GetComponentInChildren<Animation>();
        navAgent = GetComponent<UnityEngine.NavMeshAgent>();
        myTransform = transform;
    }

    public virtual void Start()
    {

    }

    /// <summary>
    /// Code 1 calls OnStartMovement and code 3 calls OnFinishMovement; code 2 and any other code do
    /// nothing.
    /// </summary>
    public void OnCharEvent(int eventCode)
    {
        switch (eventCode)
        {
            case 1:
                OnStartMovement();
                break;
            case 2:
                break;
            case 3:
                OnFinishMovement();
                break;
        }
    }

    public virtual void Update()
    {
        if (GameController.isPaused)
        {
            return;
        }
    }

    ////////////////////////
    //// Animation Methods ////
    ////////////////

    public virtual void RotateTowards(Vector3 dir, float turningSpeed)
    {
        // This turns animationControl's transform rather than the root object, moving a fixed
        // fraction of the way each call: turningSpeed 10 with a 0.02 s fixed step covers 20% of
        // the remaining turn.
        Quaternion lookRotation = animationControl.transform.rotation;
        Quaternion direction = Quaternion.LookRotation(dir);
        lookRotation = Quaternion.Slerp(lookRotation, direction, turningSpeed * Time.fixedDeltaTime);
        Vector3 euler = lookRotation.eulerAngles;
        // Pitch and roll are zeroed so the result only yaws, however steep dir is.
        euler.z = 0;
        euler.x = 0;
        lookRotation = Quaternion.Euler(euler);
        animationControl.transform.rotation = lookRotation;
    }

    protected virtual void OnStartMovement()
    {

    }

    protected virtual void OnFinishMovement()
    {

    }
    
}
