/*
 * Runs one player's melee combos, magic casts, kicks and quick-time attacks, spawning hit zones,
 * projectiles and effects aimed along GameManager's target vector for player one or player two.
 * Input calls Melee, CastMagic, PrepareKick or MeleeQte, which check and set flags on the parent
 * PlayerCotroller's BehaviorState. Private handlers with no callers here, such as HitStartEvent,
 * HitEndEvent, EndOfAttack, addMagic and addKick, are reached by name from Unity, as animation
 * events or messages. A press during an attack is held in nextButNum and whatComboNext, and Update
 * starts it once isWaitingForNextAttack is set. Each attack appends a letter to combosRuleNow, and
 * stopCombo resets all of this shared state.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

public class CharacterMelee : MonoBehaviour {
	
	public GameObject[] SwordColliders;
	public GameObject[] Magic;
	private int[] MagicManaNeed;
	
	[Range(0f, 5f)]
	public float magicCooldownTime = 2f;
	/// <summary>
	/// Set to magicCooldownTime on each cast.
	/// </summary>
	private float magicCooldownTimer;
	
	
	/// <summary>
	/// Hit-zone set for the current button. It starts as SwordColliders and StartAttack switches it
	/// to attacks_X/Y/B_lv1. It is indexed by ComboStyleNum(), or by numOfGreenWeaponSkin for
	/// button 1.
	/// </summary>
	private GameObject[] NowColliders;
	private PlayerCotroller _controller;
	
	public GameObject kick;
	/// <summary>
	/// Steps taken in the current chain, where 0 means no chain is running. BehaviorState.ComboNum
	/// mirrors it.
	/// </summary>
	public int comboNum = 0;
	/// <summary>
	/// 1 while a next press is buffered, 0 otherwise. Melee refuses a second buffered press while
	/// it is above 0.
	/// </summary>
	private int whatComboNext;
	
	

	[Space(10)]
	public GameObject[] attacks_X_lv1;
	[Space(10)]
	public GameObject[] attacks_Y_lv1;
	[Space(10)]
	public GameObject[] attacks_B_lv1;
	public GameObject QteAttack;
	
	/// <summary>
	/// Button index of the buffered press. StartAttack maps 0, 1, 2 and 3 to the letters X, Y, B
	/// and A.
	/// </summary>
	int nextButNum =0;
	
	public int magicNowNum
	{
		get; set;
	}
	
	public int nowButNum
	{
		get; set;
	}
	
	/// <summary>
	/// Index of the matched rule in combosRules. addComboHit also uses it to index combos, so the
	/// two arrays must line up entry by entry.
	/// </summary>
	int comboHitNum =0;
	
	/// <summary>
	/// When true and ifComboAndSlash is false, the step is a pure combo hit. AddStep, HitStartEvent
	/// and StartAttack then skip the weapon zone, impulse and slash effects.
	/// </summary>
	bool ifComboHit = false;
	
	/// <summary>
	/// Letter sequences such as "XXA" compared against combosRuleNow. The first equal entry wins.
	/// </summary>
	public string[] combosRules;
	
	public string combosRuleNow;
	
	public GameObject[] combos;
	
	bool ifComboAndSlash=false;
	
	/// <summary>
	/// Picked at random in StartAttack for each button-1 attack. AddStep and HitStartEvent read it
	/// so they use the same zone.
	/// </summary>
	int numOfGreenWeaponSkin;
	
	// Use this for initialization
	void Start () {
		// The character must be a child of an object carrying PlayerCotroller.
		_controller = transform.parent.GetComponent<PlayerCotroller>();
		
		// disableAllZones skips null array entries but calls QteAttack directly, so QteAttack must
		// be assigned before Start runs.
		disableAllZones();
		NowColliders = SwordColliders;
		
		GameManager.Instance.AddTargetCursor(_controller.ifSecondPlayer);
	}
	
	
	/// <summary>
	/// Refuses while dead, locked or when CanMagic is false. someNum is kept as the Magic index
	/// that addMagic spawns later, and resetting comboNum abandons any melee chain.
	/// </summary>
	public void CastMagic(int someNum) 
	{
		
		if(_controller.BehaviorState.IsDead)
		{
			return;
		}
		
		if(!_controller.BehaviorState.CanMoveFreely)
		{
			return;
		}
		
		if(!_controller.BehaviorState.CanMagic)
		{
			return;
		}
		
		magicNowNum = someNum; 
		
		magicCooldownTimer = magicCooldownTime;
		comboNum = 0;
		
		disableAllZones();
		
		
		// Only sets flags and fires the animator trigger. The projectile appears when addMagic is
		// called.
		StartMagic ();
	}
	
	private void StartMagic ()
	{	

		// Melee stays blocked until stopCombo or resetAttackState sets CanMelee back to true.
		_controller.BehaviorState.CanMelee = false;
		_controller.BehaviorState.MeleeAttacking = false;
		_controller.BehaviorState.MagicAttacking = true;
		
		_controller.BehaviorState.isWaitingForNextAttack = false;
		_controller.BehaviorState.Kicking = false;
		
		_controller.m_Animator.SetTrigger ("MagicTrigger");
	}

	public void addMagic()
	{		
		GameObject m_Magic;
		
		
		
		
		// Spawns at the parent's x/z on the ground plane (y = 0).
		m_Magic = Instantiate(Magic[magicNowNum], new Vector3(transform.parent.transform.position.x, 0, transform.parent.transform.position.z), new Quaternion(0f,0f,0f,0f)) as GameObject;	
		if(magicNowNum==1)
		{
			SoundManager.Instance.PlaySoundByName("snd_XXA_stay", transform.position);
		}
		else if(magicNowNum==2)
		{
			SoundManager.Instance.PlaySoundByName("snd_BBA_stay", transform.position);
		}
		
		// Only objects with BaseMagic get a velocity toward the player's target vector; any others
		// are left unmoved.
		BaseMagic tempFireball = m_Magic.GetComponent<BaseMagic>();
		if (tempFireball != null) {
			if(!_controller.ifSecondPlayer)
				tempFireball.setVelosity (GameManager.Instance.TargetVector);
			else
				tempFireball.setVelosity (GameManager.Instance.TargetVector_2);
		}
		
	}
	
	private void EndOfMagicAnima()
	{
		// stopCombo clears the attack flags, and canPressBut reopens input.
		stopCombo();
		_controller.BehaviorState.canPressBut = true;
	}
	
	/// <summary>
	/// Called from HitStartEvent for combo-hit steps, and chooses an effect by the matched rule.
	/// </summary>
	private void addComboHit()
	{

		GameObject comboHit;
		
		Vector3 TargetVector1;
		
		if(!_controller.ifSecondPlayer)
		{
			TargetVector1 = GameManager.Instance.TargetVector;
		}
		else
		{
			TargetVector1 = GameManager.Instance.TargetVector_2;
		}
		
		// XXB fires three Kogti copies at 0, -30 and +30 degrees from the target direction.
		if(combosRuleNow=="XXB")
		{
			
			SoundManager.Instance.PlaySoundByName("snd_XXB", transform.position);
			
			comboHit = Instantiate(combos[comboHitNum],new Vector3(transform.parent.transform.position.x, 0, transform.parent.transform.position.z), new Quaternion(0f,0f,0f,0f)) as GameObject;												
			
			Kogti newKogti;
			
			newKogti = comboHit.GetComponent<Kogti>();
			
			newKogti.ifSecondPlayer = _controller.ifSecondPlayer;
			
			newKogti.SetVelosityAndRotate(TargetVector1, 0f);
			
			comboHit = Instantiate(combos[comboHitNum], new Vector3(transform.parent.transform.position.x, 0, transform.parent.transform.position.z), new Quaternion(0f,0f,0f,0f)) as GameObject;
			
			newKogti = comboHit.GetComponent<Kogti>();
			
			newKogti.ifSecondPlayer = _controller.ifSecondPlayer;
			
			newKogti.GetComponent<Kogti>().SetVelosityAndRotate(TargetVector1,-30f);
			
			
			comboHit = Instantiate(combos[comboHitNum], new Vector3(transform.parent.transform.position.x, 0, transform.parent.transform.position.z), new Quaternion(0f,0f,0f,0f)) as GameObject;
			
			newKogti = comboHit.GetComponent<Kogti>();
			
			newKogti.ifSecondPlayer = _controller.ifSecondPlayer;
			
			newKogti.GetComponent<Kogti>().SetVelosityAndRotate(TargetVector1,30f);
		}
		else if(combosRuleNow=="BBA")
		{
			// Guard for a locked BBA: StartAttack already turns that case into a dash.
			if(!GameManager.Instance.BBA)
			{
				return;
			}
			SoundManager.Instance.PlaySoundByName("snd_BBA", transform.position);
			
			comboHit = Instantiate(combos[comboHitNum],new Vector3(transform.parent.transform.position.x, 0, transform.parent.transform.position.z), new Quaternion(0f,0f,0f,0f)) as GameObject;	
			
			BaseMagic tempFirewall = comboHit.GetComponent<BaseMagic>();
			tempFirewall.setVelosity (TargetVector1);
			// Pushes the spawn 2.5 units ahead along the aim. The vector is normalized so its
			// length doesn't matter, though a zero target vector gives no offset.
			comboHit.transform.position+=TargetVector1.normalized*2.5f;
			
			// The player dashes along with the spawned effect.
			_controller.DashInCombo(TargetVector1);
		}		
		else if(combosRuleNow=="XXA")
		{
			if(!GameManager.Instance.XXA)
			{
				return;
			}
			
			SoundManager.Instance.PlaySoundByName("snd_XXA", transform.position);
			
			
			comboHit = Instantiate(combos[comboHitNum],new Vector3(transform.parent.transform.position.x, 0, transform.parent.transform.position.z), new Quaternion(0f,0f,0f,0f)) as GameObject;	
			
			
			BaseMagic tempCyclone = comboHit.GetComponent<BaseMagic>();
			tempCyclone.setVelosity (TargetVector1);
			comboHit.transform.position+=TargetVector1.normalized*2.5f;
			
			_controller.DashInCombo(TargetVector1);
		}		
		else
		{		
			// Every other matched rule spawns combos[comboHitNum], which must carry BaseMagic.
			if(combosRuleNow=="YXX")
			{
				SoundManager.Instance.PlaySoundByName("snd_ggCircleFrost", transform.position);
			}
			else if(combosRuleNow=="XXY")
			{
				SoundManager.Instance.PlaySoundByName("snd_ggFrostAttack", transform.position);
			}
			
			comboHit = Instantiate(combos[comboHitNum],new Vector3(transform.parent.transform.position.x, 0, transform.parent.transform.position.z), new Quaternion(0f,0f,0f,0f)) as GameObject;	
			
			BaseMagic tempFirewall = comboHit.GetComponent<BaseMagic>();
			tempFirewall.setVelosity (TargetVector1);
		}
	}
	
	/// <summary>
	/// Kicks share the CanMagic gate. Setting MagicTargeting and Kicking together acts as a lock,
	/// so repeated presses within the delay start no further coroutines.
	/// </summary>
	public void PrepareKick()
	{
		
		if(_controller.BehaviorState.IsDead)
		{
			return;
		}
		
		if(!_controller.BehaviorState.CanMoveFreely)
		{
			return;
		}
		
		if(_controller.BehaviorState.CanMagic)
		{
			if(!_controller.BehaviorState.MagicTargeting && !_controller.BehaviorState.Kicking)
			{
				_controller.BehaviorState.MagicTargeting = true;
				_controller.BehaviorState.Kicking = true;
				StartCoroutine(WaitForCastKick());
				
			}
		}
		
	}
	
	private IEnumerator WaitForCastKick() 
	{
		// After 0.1 s the targeting flag clears and the kick is cast. Kicking stays set and
		// StartKick sets it again.
		yield return new WaitForSeconds(0.1f);
		_controller.BehaviorState.MagicTargeting = false;
		CastKick();
		
	}
	
	
	public void CastKick() 
	{
		
		if(_controller.BehaviorState.IsDead)
		{
			return;
		}
		
		if(!_controller.BehaviorState.CanMoveFreely)
		{
			return;
		}
		
		// Only fires with no melee chain running, so a kick never interrupts a combo.
		if(_controller.BehaviorState.CanMagic && comboNum==0)
		{	
			
			comboNum = 0;
			
			disableAllZones();
			
			StartKick ();
		}
	}
	
	/// <summary>
	/// Sets flags only. The kick object comes from addKick.
	/// </summary>
	private void StartKick ()
	{		
		_controller.BehaviorState.MagicTargeting = false;
		_controller.BehaviorState.CanMelee = false;
		_controller.BehaviorState.MeleeAttacking = false;
		_controller.BehaviorState.MagicAttacking = false;
		_controller.BehaviorState.isWaitingForNextAttack = false;
		_controller.BehaviorState.Kicking = true;
	}
	
	private void addKick()
	{
		
		Vector3 TargetVector1;
		
		if(!_controller.ifSecondPlayer)
		{
			TargetVector1 = GameManager.Instance.TargetVector;
		}
		else
		{
			TargetVector1 = GameManager.Instance.TargetVector_2;
		}
		
		GameObject m_Kick;
		// Ground-level spawn at the parent; the prefab must carry Kick.
		m_Kick = Instantiate(kick, new Vector3(transform.parent.transform.position.x, 0, transform.parent.transform.position.z), new Quaternion(0f,0f,0f,0f)) as GameObject;
		m_Kick.GetComponent<Kick>().setVelosity (TargetVector1);		
		
	}
	
	private void EndOfKickAnima()
	{
		
		stopCombo();
		
		_controller.BehaviorState.canPressBut = true;
	}


	/// <summary>
	/// Cancels any chain first and marks a quick-time attack. The QteAttack zone itself is switched
	/// on later by HitStartEvent.
	/// </summary>
	public void MeleeQte () 
	{
		stopCombo();

		Vector3 TargetVector1;
		
		if(!_controller.ifSecondPlayer)
		{
			TargetVector1 = GameManager.Instance.TargetVector;
		}
		else
		{
			TargetVector1 = GameManager.Instance.TargetVector_2;
		}

		_controller.BehaviorState.MeleeAttacking = true;
		_controller.BehaviorState.IsQteAttack = true;
		_controller.m_Animator.SetTrigger ("DoQte");
		CherWeapon tempTrail = QteAttack.GetComponent<CherWeapon>();
		tempTrail.RotateBullet (TargetVector1);

		GameObject tempSparcle;
		// Example: parent (2,1,3) and target (0,0,1) give a spawn point of (2,0,4).
		Vector3 tempSparcleSpawnPos = transform.parent.transform.position + TargetVector1;
		tempSparcleSpawnPos.y = 0f;
		tempSparcle = Instantiate(tempTrail.SlashEffect,tempSparcleSpawnPos,new Quaternion(0f,0f,0f,0f)) as GameObject;
		ChildRotator tempSparcleChildRotator = tempSparcle.GetComponent<ChildRotator>();
		// Resetting the rotation before Rotate makes the angle absolute: flat at 90 on x, then
		// turned to TargetAngle on y.
		tempSparcleChildRotator.childToRotate.transform.rotation = new Quaternion(0f,0f,0f,0f);
		tempSparcleChildRotator.childToRotate.transform.Rotate(90,tempTrail.TargetAngle,0);
	}
	/// <summary>
	/// someButNum is the button index. someNum must be 0, otherwise nothing happens.
	/// </summary>
	public void Melee(int someButNum, int someNum)
	{
		if(GameManager.Instance.IfRealWorld)
		{
			return;
		}
		
		if(_controller.BehaviorState.IsDead)
		{
			return;
		}
		
		// A locked player may still attack while IsClue is set.
		if(!_controller.BehaviorState.CanMoveFreely && !_controller.BehaviorState.IsClue)
		{
			return;
		}

		// A press during a quick-time attack cancels it and is then handled as normal input.
		if(_controller.BehaviorState.IsQteAttack)
		{
			stopCombo();
			_controller.BehaviorState.IsQteAttack = false;
		}

		if(_controller.BehaviorState.CanMelee)
		{		
			if(someNum == 0)
			{	
				// First press of a chain: it starts at once with an empty rule string.
				if(comboNum == 0)
				{					
					comboNum = 0;			
					disableAllZones();
				
					combosRuleNow = string.Empty;
					
					StartAttack (someButNum);
				}
				else
				{
					// At the third press, A after a locked XX or BB starts immediately instead of
					// buffering. StartAttack then turns it into a dash.
					if(comboNum == 2 & someButNum==3)
					{
						if(combosRuleNow=="XX" && !GameManager.Instance.XXA)
						{
							StartAttack (someButNum);
							return;
						}
						
						if(combosRuleNow=="BB" && !GameManager.Instance.BBA)
						{
							StartAttack (someButNum);
							return;
						}
					}
					
					if(comboNum > 3)
					{
						return;
					}
					
					// One press is buffered per window. canPressBut is reopened by HitEndEvent and
					// closed by Update when the buffered attack starts.
					if(!_controller.BehaviorState.canPressBut || whatComboNext>0)
					{
						return;
					}					
					
					nextButNum = someButNum;					
					whatComboNext = 1;
				}
			}
		}
	}
	
	/// <summary>
	/// Clears only the rule string and count, leaving BehaviorState flags as they are.
	/// </summary>
	public void ResetComboAfterDash()
	{
		combosRuleNow = string.Empty;
		comboNum = 0;
	}
	
	/// <summary>
	/// Maps the step count to a zone index: comboNum 1→0, 2→1, 3→2, and 0 clamps from -1 to 0.
	/// </summary>
	private int ComboStyleNum()
	{
		return	Mathf.Clamp(comboNum-1,0,2);
	}
	
	public void AddStepNum( int someNum)
	{		
		_controller.addImpulse(someNum);
	}
	
	
	private void AddStep()
	{
		// Pure combo hits get no forward impulse.
		if(ifComboHit && !ifComboAndSlash)
		{
			return;
		}
		
		if(nowButNum==1)
		{
			GameObject tempTrail = NowColliders[numOfGreenWeaponSkin];
			// Uses the same random button-1 zone that StartAttack aimed.
			_controller.addImpulse(tempTrail.GetComponent<CherWeapon>().RushFrontForce);
		}
		else
		{
			_controller.addImpulse (NowColliders[ComboStyleNum()].GetComponent<CherWeapon>().RushFrontForce);	
		}
	}

	
	private void HitStartEvent()
	{		
		// Combo effects spawn first. A pure combo hit stops here, while XBB, BXX and XBY go on to
		// the normal slash.
		if(ifComboHit)
		{
			addComboHit();
			if(!ifComboAndSlash)
			{
				return;
			}
		}
		
		Vector3 TargetVector1;
		if(!_controller.ifSecondPlayer)
		{
			TargetVector1 = GameManager.Instance.TargetVector;
		}
		else
		{
			TargetVector1 = GameManager.Instance.TargetVector_2;
		}
		
		CherWeapon tempTrail;
		
		// Quick-time attacks enable their own zone and play no button sound.
		if(_controller.BehaviorState.IsQteAttack)
		{
			QteAttack.SetActive(true);

			tempTrail = QteAttack.GetComponent<CherWeapon>();
			tempTrail.RotateBullet (TargetVector1);
			return;
		}

		// No chain is running, for example after stopCombo, so nothing is spawned.
		if(comboNum==0)
			return;
		
		if(nowButNum==0)
		{
			if(ComboStyleNum()==0)
			{
				SoundManager.Instance.PlaySoundByName("snd_ggAttack1", transform.position);
			}
			if(ComboStyleNum()==1)
			{
				SoundManager.Instance.PlaySoundByName("snd_ggAttack2", transform.position);
			}
			if(ComboStyleNum()==2)
			{
				SoundManager.Instance.PlaySoundByName("snd_ggAttack3", transform.position);
			}
		}
		else if(nowButNum==1)
		{
			if(ComboStyleNum()==0)
			{
				SoundManager.Instance.PlaySoundByName("snd_ggAttack1_green", transform.position);
			}
			if(ComboStyleNum()==1)
			{
				SoundManager.Instance.PlaySoundByName("snd_ggAttack2_green", transform.position);
			}
			if(ComboStyleNum()==2)
			{
				SoundManager.Instance.PlaySoundByName("snd_ggAttack3_green", transform.position);
			}
		}
		else if(nowButNum==2)
		{
			if(ComboStyleNum()==0)
			{
				SoundManager.Instance.PlaySoundByName("snd_ggAttack1_red", transform.position);
			}
			if(ComboStyleNum()==1)
			{
				SoundManager.Instance.PlaySoundByName("snd_ggAttack2_red", transform.position);
			}
			if(ComboStyleNum()==2)
			{
				SoundManager.Instance.PlaySoundByName("snd_ggAttack3_red", transform.position);
			}
		}
		
		GameObject tempTrail0;


		// Turns on the hit zone. HitEndEvent turns it off again through disableAllZones.
		if(nowButNum==1)
		{
			tempTrail0=NowColliders[numOfGreenWeaponSkin];
			tempTrail0.SetActive(true);
		}
		else
		{
			tempTrail0=NowColliders[ComboStyleNum()];
			tempTrail0.SetActive(true);
		}

		tempTrail = tempTrail0.GetComponent<CherWeapon>();

		if(tempTrail.SparcleEffect != null)
		{

			// Places the spark halfway along the target vector, turned 40 degrees past the slash
			// angle.
			Vector3 tempSparcleSpawnPos = transform.parent.transform.position + TargetVector1 * 0.5f;
			
			GameObject tempSparcle;		
			tempSparcle = Instantiate(tempTrail.SparcleEffect,tempSparcleSpawnPos,new Quaternion(0f,0f,0f,0f)) as GameObject;
			tempSparcle.transform.rotation = new Quaternion(0f,0f,0f,0f);
			tempSparcle.transform.Rotate(90,tempTrail.TargetAngle + 40,0);
		}
	}
	
	
	private void HitEndEvent()
	{
		// Opens the window in which Melee can buffer the next press.
		_controller.BehaviorState.canPressBut = true;
		
		disableAllZones();
	}
	
	private void AddShakeEvent()
	{
		// Passes the button index as the shake argument.
		GameManager.Instance.Camera.AddShakeWeapon(nowButNum);
	}

	private void EndOfAttack()
	{
		// After a third step, a combo-hit chain ends here. Otherwise the flags are left for
		// EndOfAnima to close the chain.
		if(comboNum >= 3)
		{
			
			if(ifComboHit)
			{
				stopCombo();				
				_controller.BehaviorState.canPressBut = true;
			}
			
		}
		else
		{
			// Lets Update launch a buffered press.
			_controller.BehaviorState.isWaitingForNextAttack = true;
		}
	}
	
	private void EndOfAnima(int someCombo)
	{
		// An event from an older step's animation is ignored. For example, someCombo 1 arriving
		// while comboNum is 2 does not end the chain.
		if(someCombo==comboNum)
		{
			stopCombo();
			_controller.BehaviorState.canPressBut = true;
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		
		if(GameManager.Instance.IfRealWorld)
		{
			return;
		}
		
		if(!_controller.BehaviorState.MeleeAttacking)
			return;
		
		// Polled every frame so a buffered press starts as soon as the attack allows it.
		if(_controller.BehaviorState.isWaitingForNextAttack && whatComboNext>0)
		{	
			if(comboNum == 3)
			{
				// Wrapping 3 to 0 restarts the style cycle. combosRuleNow is not cleared here, so
				// it keeps growing past three letters.
				comboNum = 0;
			}
			
			_controller.BehaviorState.canPressBut = false;			
			
			StartAttack(nextButNum);
		}
	}
	

	
	private void StartAttack(int someButNum)
	{
		
		ifComboHit = false;
		ifComboAndSlash = false;
		
		nowButNum = someButNum;
		
		if(nowButNum==0)
		{			
			// Example: X, X then A build "XXA".
			combosRuleNow+="X";
		}
		else if(nowButNum==1)
		{
			combosRuleNow+="Y";
		}
		else if(nowButNum==2)
		{
			combosRuleNow+="B";
		}
		else if(nowButNum==3)
		{
			combosRuleNow+="A";
		}
		
		
		for(int i = 0; i<combosRules.Length;i++) 
		{
			if(combosRuleNow==combosRules[i])
			{
				comboHitNum = i;
				// XXA and BBA always set ifComboHit; when locked they switch to button 0, which
				// the dash branch below catches. The other combos need their GameManager flag.
				switch(combosRuleNow)
				{
				case "XXA": 
					ifComboHit = true;
					if(GameManager.Instance.XXA)
					{
						nowButNum = 1;
					}
					else
					{
						nowButNum = 0;
					}
					break;
				case "XXB": 
					if(GameManager.Instance.XXB)
					{
						ifComboHit = true;
					}
					break;
				case "BBA": 
					ifComboHit = true;
					if(GameManager.Instance.BBA)
					{
						nowButNum = 2;
					}
					else
					{
						nowButNum = 0;
					}
					break;
				case "XXY": 
					if(GameManager.Instance.XXY)
					{
						ifComboHit = true;
					}
					break;
				case "YXX": 
					if(GameManager.Instance.YXX)
					{
						ifComboHit = true;
					}
					break;
					
				case "XBB": 
					if(GameManager.Instance.XBB)
					{
						ifComboAndSlash = true;
						ifComboHit = true;
					}
					break;
				case "BXX": 
					if(GameManager.Instance.BXX)
					{
						ifComboAndSlash = true;
						ifComboHit = true;
					}
					break;
				case "XBY": 
					if(GameManager.Instance.XBY)
					{
						ifComboAndSlash = true;
						ifComboHit = true;
					}
					break;
				default: 
					break;
				}
				
				break;
			}
		}
		
		Vector3 TargetVector1;
		if(!_controller.ifSecondPlayer)
		{
			TargetVector1 = GameManager.Instance.TargetVector;
		}
		else
		{
			TargetVector1 = GameManager.Instance.TargetVector_2;
		}
		
		// An A press as the third step with no combo hit ends the chain in a dash.
		if(nowButNum==3 & comboNum==2 && !ifComboHit)
		{
			
			stopCombo();
			
			_controller.DashInCombo(TargetVector1);
			
			return;	
			
		}
		
		// Catches button-0 combo hits at the third step, such as a locked XXA or BBA. BXX and YXX
		// are excluded so they play as a normal third step.
		if(nowButNum==0 & comboNum==2 && ifComboHit && combosRuleNow!="BXX" && combosRuleNow!="YXX")
		{			
			stopCombo();
			_controller.DashInCombo(TargetVector1);		
			return;	
		}
		
		
		
		comboNum++;	
		
		
		_controller.BehaviorState.isStartNewAttack = true;
		
		_controller.BehaviorState.MagicAttacking = false;
		_controller.BehaviorState.Kicking = false;
		_controller.BehaviorState.MeleeAttacking = true;
		
		_controller.BehaviorState.isWaitingForNextAttack = false;
		
		whatComboNext = 0;
		
		_controller.BehaviorState.ComboNum = comboNum;

		// Button 3 leaves NowColliders as the previous button's set.
		if(nowButNum==0)
		{			
			NowColliders = attacks_X_lv1;
			
		}
		else if(nowButNum==1)
		{
			NowColliders = attacks_Y_lv1;
			
		}
		else if(nowButNum==2)
		{			
			NowColliders = attacks_B_lv1;	
			
		}

		// Pure combo hits skip aiming and slash effects; addComboHit supplies the visuals.
		if(ifComboHit && !ifComboAndSlash)
		{
			return;
		}
		
		CherWeapon tempTrail;
		
		if(nowButNum==1)
		{
			// This is 0 or 1, so attacks_Y_lv1 needs at least two entries.
			numOfGreenWeaponSkin = UnityEngine.Random.Range(0, 2);
			GameObject tempTrail0 = NowColliders[numOfGreenWeaponSkin];
			tempTrail = tempTrail0.GetComponent<CherWeapon>();
			
		}
		else
		{
			tempTrail = NowColliders[ComboStyleNum()].GetComponent<CherWeapon>();
		}
		
		tempTrail.RotateBullet (TargetVector1);
		
		GameObject tempSparcle;
		Vector3 tempSparcleSpawnPos = transform.parent.transform.position + TargetVector1;
		tempSparcleSpawnPos.y = 0f;
		if(nowButNum==1)
		{
			// For a flat target this leaves the parent position plus 0.6 on z. Example: parent
			// (2,1,3) and target (1,0,0) give (2,0,3.6).
			tempSparcleSpawnPos-=TargetVector1-Vector3.forward * 0.6f;
		}
		
		if(nowButNum==2)
		{
			// Button 2 also drops a pre-slash effect half a unit ahead on world z, with a random
			// rotation.
			tempSparcle = Instantiate(tempTrail.PreSlashEffect,transform.parent.transform.position + Vector3.forward*0.5f,new Quaternion(0f,1f,0f,UnityEngine.Random.Range(0.0f,3.14f)-1.6f)) as GameObject;
		}
		
		tempSparcle = Instantiate(tempTrail.SlashEffect,tempSparcleSpawnPos,new Quaternion(0f,0f,0f,0f)) as GameObject;
		
		
		// SlashEffect prefabs must carry ChildRotator.
		ChildRotator tempSparcleChildRotator = tempSparcle.GetComponent<ChildRotator>();
		tempSparcleChildRotator.childToRotate.transform.rotation = new Quaternion(0f,0f,0f,0f);
		tempSparcleChildRotator.childToRotate.transform.Rotate(90,tempTrail.TargetAngle,0);
		
		if(nowButNum==1)
		{
			// Mirrors the button-1 slash vertically when the angle lies between -90 and 90.
			if(tempTrail.TargetAngle<90 && tempTrail.TargetAngle>-90)
			{
				tempSparcleChildRotator.childToRotate.transform.localScale = new Vector3(1,-1f,1);
			}
		}
	}
	
	/// <summary>
	/// Full reset used from outside, which also reopens input.
	/// </summary>
	public void resetAttackState()
	{
		disableAllZones();
		stopCombo();
		
		_controller.BehaviorState.canPressBut = true;
		_controller.BehaviorState.CanMelee = true;
		_controller.BehaviorState.CanMagic = true;
	}
	
	private void disableAllZones()
	{	
		
		foreach(GameObject tempTrail in attacks_X_lv1) 
		{
			if(tempTrail!=null)
			{
				tempTrail.SetActive(false);
			}
		}
		
		foreach(GameObject tempTrail in attacks_Y_lv1) 
		{
			if(tempTrail!=null)
			{									
				tempTrail.SetActive(false);
			}
		}
		
		foreach(GameObject tempTrail in attacks_B_lv1) 
		{
			if(tempTrail!=null)
			{
				tempTrail.SetActive(false);
			}
		}
		
		QteAttack.SetActive(false);
		
	}
	
	/// <summary>
	/// Leaves canPressBut to callers. It sets isWaitingForNextAttack to true, and ifComboAndSlash
	/// stays as it is until the next StartAttack.
	/// </summary>
	public void stopCombo()
	{			
		

		combosRuleNow = string.Empty;
		
		ifComboHit = false;
		
		_controller.BehaviorState.magicFireCountLeft = 0;
		whatComboNext = 0;
		comboNum = 0;
		disableAllZones();
		
		_controller.BehaviorState.isStartNewAttack = false;		
		_controller.BehaviorState.isWaitingForNextAttack = true;
		
		_controller.BehaviorState.MeleeAttacking = false;
		_controller.BehaviorState.MagicAttacking = false;
		_controller.BehaviorState.Kicking = false;
		
		_controller.BehaviorState.ComboNum = 0;
		_controller.BehaviorState.CanMelee = true;
		_controller.BehaviorState.CanMagic = true;
		_controller.BehaviorState.IsQteAttack = false;
	}
	
	
	public void OnAnotherActionEnd(string someStr)
	{
		// Clears the named animator bool and InDialog, then tells the controller the conversation
		// has ended.
		_controller.m_Animator.SetBool(someStr, false);
		_controller.m_Animator.SetBool("InDialog", false);
		
		_controller.OnConversationEnd(null);
	}
	
	private void CanMoveFreely()
	{
		// Releases the movement lock that Melee, CastMagic and the kick entry points check.
		_controller.BehaviorState.CanMoveFreely = true;
		
	}
	
	public void SetAttacksFromLevels()
	{
	}
	public void HideMagicIsReadyIcon() {
	}
	private void PlayStepSound() {
	}
}
