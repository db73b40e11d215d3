/// <summary>
/// Inventory item code. The values are the integer codes kept in the Lua variable "inventory"
/// (GameManager casts them both ways); no value is named in the code.
/// </summary>
public enum ItemCodeName
{
}
