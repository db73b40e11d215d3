/*
 * Each frame, scales the foreground sprite's width to the player's current mana as a fraction of
 * the maximum held by GameManager.
 */
using UnityEngine;

public class ManaBar : MonoBehaviour
{
	public Transform ForegroundSprite;

	private PlayerCotroller _character;

	void Start()
	{
        _character = GameManager.Instance.Player;
    }

	public void Update()
	{
		if (_character == null)
			return;
        
        float h = (float)GameManager.Instance.manaNow / (float)GameManager.Instance.manaMax;
        ForegroundSprite.localScale = new Vector3(h, 1f, 1f);
    }
}
