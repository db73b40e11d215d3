/*
 * Boss AI state that starts in the "intro" status after base initialization.
 */
using UnityEngine;

public class BossState : AIState {

    public override void Initialize()
    {
        base.Initialize();

        AIStatus = "intro";

    }

    private void Update()
    {

    }
}
