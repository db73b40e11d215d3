/*
 * Starts the state in intro after the base AIState setup.
 */
using UnityEngine;

public class Stan_state : AIState
{

    public override void Initialize()
    {
        base.Initialize();
        AIStatus = "intro";
    }
}
