/*
 * Implements a clickable upgrade marker that reports event code 1 with itself to the callback;
 * each Init replaces the previous callback.
 */
using System;
using UnityEngine;

public class UpgradeNode : MonoBehaviour
{
    public enum Type { Trap, Skill }
    public delegate void NodeEventDelegate(UpgradeNode node, int eventCode);

    public int id;
    public Type type;
    public UISprite spr_LockIcon;
    protected NodeEventDelegate onNodeEvent;
    
    public void Init(NodeEventDelegate callback)
    {
        onNodeEvent = callback;
    }

    void Update() { }

    public void OnClick()
    {
        onNodeEvent(this, 1);
    }
}
