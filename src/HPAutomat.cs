using UnityEngine;
using PixelCrushers.DialogueSystem;
using PixelCrushers;

/// <summary>
/// Health dispenser; its whole behaviour comes from CollideAndUseZone.
/// </summary>
public class HPAutomat : CollideAndUseZone
{
	
}
