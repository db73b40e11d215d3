/*
 * Gathers, in Awake, the marker components found under a room so room managers can read them as
 * arrays. It also latches the first player entry through its trigger. Puzzle rooms keep their box
 * collider off until EnableBoxColliderForPuzzle turns it on, and Reboot clears the latch and turns
 * it off again.
 */
using UnityEngine;

public class AbbysRoomSpawnPoints : MonoBehaviour
{
	public EnemySpawnPoint[] enemySpawnPoints { get; set; }
	public ArenaColonna[] ArenaColonns { get; set; }
	public DoorBase[] doors { get; set; }
	public TrapPoint[] trapPoints { get; set; }
	public AbsorbPoint[] absorbPoints { get; set; }
	public BombPoint[] bombPoints { get; set; }
	public MoveShipP[] moveShipPoints { get; set; }
	public SvetoforPoint[] svetoforPoints { get; set; }
	
	private DoorAbbys enterDoor;
	public MGZoneBase mGZoneBase { get; set; }
	public ExitDoorAbbys[] exitDoorsAbbys { get; set; }

	public NextAbbysEnum roomType;
	
	public LayerMask CollisionMask;
	
	private BoxCollider boxCollider;
	
	private void Awake()
	{
		enemySpawnPoints = GetComponentsInChildren<EnemySpawnPoint>();
		ArenaColonns = GetComponentsInChildren<ArenaColonna>();
		// Only doors are gathered including inactive children; the other lookups see only active
		// objects.
		doors = GetComponentsInChildren<DoorBase>(true);
		trapPoints = GetComponentsInChildren<TrapPoint>();
		absorbPoints = GetComponentsInChildren<AbsorbPoint>();
		bombPoints = GetComponentsInChildren<BombPoint>();
		moveShipPoints = GetComponentsInChildren<MoveShipP>();
		svetoforPoints = GetComponentsInChildren<SvetoforPoint>();
		enterDoor = GetComponentInChildren<DoorAbbys>();
		mGZoneBase = GetComponentInChildren<MGZoneBase>();
		exitDoorsAbbys = GetComponentsInChildren<ExitDoorAbbys>();
		
		if (roomType ==NextAbbysEnum.puzzle) {
			boxCollider = GetComponent<BoxCollider>();
			boxCollider.enabled = false;
		}
	}

	private bool ifUsed;
	
	
	/// <summary>
	/// Sets ifUsed on the first entry by a PlayerCotroller whose layer is in CollisionMask; further
	/// entries are ignored until Reboot.
	/// </summary>
	public void OnTriggerEnter(Collider collider) {
		
		if (ifUsed) {
			return;
		}

		// Tests the collider's layer bit in the mask; for example, layer 8 checks bit value 256.
		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) {
			return;
		}
		
		PlayerCotroller playerCotroller = collider.gameObject.GetComponent<PlayerCotroller>();
		if (playerCotroller != null)
		{
			ifUsed = true;
		}
	}

	public void Reboot() {
		ifUsed = false;
		if (roomType ==NextAbbysEnum.puzzle) {
			boxCollider.enabled = false;
		}
	}

	public void EnableBoxColliderForPuzzle() {
		boxCollider.enabled = true;
	}

	/// <summary>
	/// Random.Range(0, 0) returns 0, so this throws when the room has no enemy spawn points.
	/// </summary>
	public Vector3 GetRandomSpawnPoint() {
		return enemySpawnPoints[Random.Range(0, enemySpawnPoints.Length)].transform.position;
	}
}
