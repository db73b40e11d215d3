/*
 * Inherits all behaviour from CollideAndUseZone and adds none.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class HPAutomat : CollideAndUseZone
{
	
}
