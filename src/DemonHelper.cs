/*
 * Helper that drifts in a circle while idle, then dives at the player three times, dropping a
 * cellFire where each dive ends, before tweening back to its base position. SwitchStatus chains
 * these moves through MoveThis.
 */
using UnityEngine;

public class DemonHelper : BaseHelper
{
	float baseSpeed = 0.2f;
	public GameObject cellFire;

	float idleTimer;

	int boomsNum;

	public float idleTime = 2f;

	public override void Start()
	{
		base.Start();
		// Keeps the inspector speed so that the attack sequence can restore it after speeding up.
		baseSpeed = speed;

		SwitchStatus("idle");
		idleTimer = UnityEngine.Random.value * (idleTime + 2);

		_direction = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * Vector3.right;
	}

	public override void Update()
	{
		if (State == "goAttack")
		{
			if (Vector3.Distance(transform.position, myTarget.position) > 5 && ifToTarget)
			{
				targetPos = myTarget.position;
			}
			else
			{
				ifToTarget = false;
			}
			return;
		}
		if (State == "Attack")
		{
			return;
		}
		if (State == "goBack")
		{
			return;
		}
		if (State == "idle")
		{
			idleTimer -= Time.deltaTime;
			if (idleTimer < 0)
			{
				SwitchStatus("goAttack");
				return;
			}

			_direction = Quaternion.Euler(0, _rot * Time.deltaTime, 0) * _direction;
			transform.position += _direction * Time.deltaTime;

			return;
		}
	}

	public override void SwitchStatus(string someStat)
	{
		State = someStat;
		switch (someStat)
		{
			case "goAttack":
				ifToTarget = true;
				lastPos = transform.position;
				targetPos = GameManager.Instance.Player.transform.position;
				StartCoroutine(MoveThis("attack"));
				break;
			case "attack":
				SpawnFireCell();
				boomsNum++;
				// boomsNum counts dives. The first dive runs at baseSpeed and the second and third
				// at five times it (1 s, then 0.2 s each, with speed 1). The return runs at
				// baseSpeed again.
				if (boomsNum == 3)
				{
					speed = baseSpeed;
					boomsNum = 0;
					SwitchStatus("goBack");
				}
				else
				{
					speed = baseSpeed * 5;
					SwitchStatus("goAttack");
				}
				break;
			case "goBack":
				lastPos = transform.position;
				targetPos = basePos;
				StartCoroutine(MoveThis("idle"));
				break;
			case "idle":
				_direction = (targetPos - lastPos).normalized;
				idleTimer = idleTime + (UnityEngine.Random.value * 2f);
				break;
			default:
				break;
		}
	}

	void SpawnFireCell()
	{
		SoundManager.Instance.PlaySoundByName("snd_DemonHelper_shoot", transform.position);
		// Spawns at targetPos, the point the dive was aiming for when it ended.
		GameObject spawn = (GameObject)Instantiate(cellFire, targetPos, new Quaternion(0f, 0f, 0f, 0f));
	}

	public override void UpdateAnimator()
	{
	}
}
