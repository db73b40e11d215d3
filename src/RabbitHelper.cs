/*
 * Helper that drifts in a circle while idle, dives toward the player and drops one cellFire
 * snapped to the grid near where the dive ends. It then tweens back to its base position before
 * idling again. Update handles the drift and the tracking, and SwitchStatus starts each tween.
 */
using UnityEngine;

public class RabbitHelper : BaseHelper
{
	public GameObject cellFire;

	float idleTimer;
	public float idleTime = 2f;

	public override void Start()
	{
		base.Start();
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

			// Turns the unit heading by _rot times deltaTime degrees around Y each frame, so the
			// helper circles at one unit per second.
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
				targetPos = myTarget.transform.position;
				StartCoroutine(MoveThis("attack"));
				break;
			case "attack":
				SpawnFireCell();
				SwitchStatus("goBack");
				break;
			case "goBack":
				lastPos = transform.position;
				targetPos = basePos;
				StartCoroutine(MoveThis("idle"));
				break;
			case "idle":
				// Points the drift along the return path. On the call from Start, Start overwrites
				// this heading afterward with a random one.
				_direction = (targetPos - lastPos).normalized;
				idleTimer = idleTime + (UnityEngine.Random.value * 2f);
				break;
			default:
				break;
		}
	}

	void SpawnFireCell()
	{
		SoundManager.Instance.PlaySoundByName("snd_RabbitHelper_shoot", transform.position);
		// Snaps to a 2.56 grid, e.g. x 3.0 gives Floor(4.28/2.56)=1, so 2.56.
		Vector3 somePosition = new Vector3(2.56f * Mathf.Floor((targetPos.x + 1.28f) / 2.56f), 0, 2.56f * Mathf.Floor((targetPos.z + 1.28f) / 2.56f));
		GameObject spawn = (GameObject)Instantiate(cellFire, somePosition, new Quaternion(0f, 0f, 0f, 0f));
	}

	public override void UpdateAnimator()
	{
	}
}
