/*
 * Starts the arena's next level the first time a player enters this trigger. Any collider on a
 * CollisionMask layer swaps disableObject for enableObject. Only a collider carrying HealthPlayer
 * calls StartNextLevel and sets ifUsed, which blocks later entries.
 */
using UnityEngine;

public class ArenaNestLevelZone : MonoBehaviour
{
    public LayerMask CollisionMask;

    public bool ifUsed;
    public ArenaManager arenaManager;

    public GameObject enableObject;
    public GameObject disableObject;


    private void Awake()
    {
        if(enableObject != null)
        {
            enableObject.SetActive(false);
        }
    }

    public void OnTriggerEnter ( Collider collider )
    {
        if ( ifUsed ) { return; }
        if ( ( CollisionMask.value & ( 1 << collider.gameObject.layer ) ) == 0 ) { return; }

        if ( disableObject != null ) { disableObject.SetActive( false ); }
        if(enableObject != null) { enableObject.SetActive(true); }

        HealthPlayer hp = collider.gameObject.GetComponent<HealthPlayer>();

        if ( hp == null ) { return; }
        arenaManager.StartNextLevel();

        ifUsed = true;
    }
}
