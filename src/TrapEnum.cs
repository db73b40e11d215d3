/// <summary>
/// Trap kinds of the abyss rooms; AbbysManager.trapDictionary holds their prefabs in this order.
/// </summary>
public enum TrapEnum
{
    fire_1,
    fire_3
}
