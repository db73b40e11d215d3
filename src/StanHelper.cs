/*
 * Helper that slides along negative Z at speed units per second and destroys itself once it is
 * more than moveWay from where it started. SwitchStatus only records the state.
 */
using UnityEngine;

public class StanHelper : BaseHelper {
	
	public GameObject Circ_L;
	public GameObject Circ_R;

	public float moveWay = 1f;

	public override void Start(){
		base.Start();
		basePos = transform.position;
	}

	public override void StartBoss(){
		base.StartBoss();
	}

	public override void Update() {
		transform.position += Vector3.back * speed * Time.deltaTime;
		if (Vector3.Distance(transform.position, basePos) > moveWay) {
			Destroy(gameObject);
		}
	}

	public override void SwitchStatus (string someStat) {
		State = someStat;
		switch (someStat) {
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

	public override void UpdateAnimator() {
	}
}
