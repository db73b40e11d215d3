/*
 * Base for helper units driven by a string State: MoveThis tweens from lastPos to targetPos and
 * then hands its state argument to SwitchStatus, which subclasses override to chain moves.
 * LateUpdate calls UpdateAnimator every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseHelper : MonoBehaviour
{
	protected string State;
	public GameObject artObj;

	public AnimationCurve tweenCurve;
	public Vector3 basePos, lastPos, targetPos;
	protected Transform myTarget;

	protected Vector3 _direction;
	protected float _rot;

	public float speed = 1;

	protected bool ifToTarget = true;

	public virtual void Start()
	{
		State = "idle";
		basePos = transform.position;
		myTarget = GameManager.Instance.Player.transform;
		// Idle turn rate in degrees per second, 48 to 78 for the 0.8 to 1.3 factor.
		_rot = 60 * UnityEngine.Random.Range(0.8f, 1.3f);
	}

	public virtual void StartBoss()
	{
	}

	public virtual void Update()
	{
		if (State == "goAttack")
		{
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
			return;
		}
	}

	public virtual void SwitchStatus(string someStat)
	{
		State = someStat;
		switch (someStat)
		{
			case "goAttack":
				break;
			case "Attack":
				break;
			case "goBack":
				break;
			case "idle":
				break;
			default:
				break;
		}
	}

	public virtual IEnumerator MoveThis(string someState)
	{
		// Progress rises by deltaTime times speed, so a move takes about 1/speed seconds.
		// targetPos is read again each frame, so changing it mid-move bends the path.
		float i = 0f;
		while (i < 1f)
		{
			transform.position = Vector3.Lerp(lastPos, targetPos, tweenCurve.Evaluate(i));
			yield return null;
			i += Time.deltaTime * speed;
		}
		SwitchStatus(someState);
	}

	public virtual void LateUpdate()
	{
		UpdateAnimator();
	}

	public virtual void UpdateAnimator()
	{
	}
}
