/*
 * Attack component for the bomb spawner; Start and Update do nothing.
 */
using UnityEngine;

public class BombSpawnerMelee : EnemyMeleeBase
{
		public override void Start ()
		{
	
		}

		public override void Update ()
		{
	
		}
}
