/*
 * Base for enemies driven by a ShahmatRules object: holds the rules reference and this enemy's
 * slot in them, with empty virtual hooks for subclasses.
 */
using UnityEngine;

public class ShahmatController : EnemyControllerBase {

	public ShahmatRules shahmatRules { get; set; }

	public int enemyNumInRules { get; set; }

	public virtual void StartMove(){}


	public virtual void PauseBeforeMadness(){}
	public virtual void StartMadness(){}
	public virtual void DoPeakHit(int someInt){}


	public virtual void SetRulesController(ShahmatRules someRule){
		shahmatRules = someRule;
	}
}
