using UnityEngine;

/// <summary>
/// Data carried from scene to scene (DontDestroyOnLoad). The first copy stays; a copy that a later
/// scene brings destroys itself. MainMenu destroys the kept one, so a new game starts afresh.
/// </summary>
public class BetweenSceneData : MonoBehaviour
{
    public static BetweenSceneData Instance { get; private set; }

    public int weaponsToUse;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
