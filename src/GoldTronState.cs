/*
 * AI state that begins in intro after the base initialization runs.
 */
using UnityEngine;

public class GoldTronState : AIState {

	public override void Initialize()
    {

        base.Initialize();
		
		AIStatus = "intro";
    }
	
	void Update()
	{
	
	}
}
