using UnityEngine;

/// <summary>
/// Sets the initial AI status to "intro".
/// </summary>
public class BassBabyState : AIState
{
    public override void Initialize()
    {
        base.Initialize();

        AIStatus = "intro";
    }





    void Update()
    {


    }
}
