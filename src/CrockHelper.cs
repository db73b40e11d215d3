/*
 * Helper that circles while idle, tweens toward the player, fires three bullets, tweens back to
 * its base position and idles again. Update does the idle drift and the target tracking, while
 * SwitchStatus starts each move coroutine.
 */
using UnityEngine;

public class CrockHelper : BaseHelper
{
	public GameObject bullet;

	float idleTimer;
	public float idleTime = 2f;

	public override void Start()
	{
		base.Start();
		SwitchStatus("idle");
		// The first idle lasts 0 to idleTime+2 seconds, e.g. 0 to 4 with idleTime 2.
		idleTimer = UnityEngine.Random.value * (idleTime + 2);

		_direction = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * Vector3.right;
	}

	public override void Update()
	{
		if (State == "goAttack")
		{
			// While more than 5 units from the player, the dive target follows them. Once within 5
			// it freezes and stays frozen until the next goAttack sets ifToTarget again.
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

	void FireBullets() {
		SoundManager.Instance.PlaySoundByName("snd_CrockHelper_shoot", transform.position);
		int addedAngle = 0;
		if (UnityEngine.Random.value < 0.5f) {
			addedAngle = 45;
		}
		for (int i = 0; i < 3; i++) {
			AddBullet(i, 3, addedAngle);
		}
	}

	void AddBullet(int someInt, int someInt2, float someAngle) {
		// Each bullet plays the shoot sound as well, so one volley plays it four times.
		SoundManager.Instance.PlaySoundByName("snd_CrockHelper_shoot", transform.position);
		// 360 / 3 is integer division giving 120, so bullets leave at 0, 120 and 240 degrees, or
		// at 45, 165 and 285 with the offset.
		Vector3 someFireDir = Quaternion.Euler(0, 360 / someInt2 * someInt + someAngle, 0) * Vector3.right;
		GameObject spawn = (GameObject)Instantiate(bullet, transform.position + someFireDir.normalized, new Quaternion(0f, 0f, 0f, 0f));
		spawn.GetComponent<BaseMagic>().setVelosity(someFireDir.normalized);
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
				FireBullets();
				// Firing takes no time, so this state chains straight into goBack within the same
				// call.
				SwitchStatus("goBack");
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

	public override void UpdateAnimator()
	{
	}
}
