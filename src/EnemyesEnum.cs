/// <summary>
/// Enemy kinds of the abyss waves; AbbysManager.enemyDictionary holds their prefabs in this order.
/// </summary>
public enum EnemyesEnum
{
    melee,
    laser,
    jumpBimb,
    redSlime
}
