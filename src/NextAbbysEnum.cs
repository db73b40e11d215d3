/// <summary>
/// Type of an abyss room (AbbysRoomSpawnPoints.roomType) and of the room an exit leads to.
/// </summary>
public enum NextAbbysEnum
{
    exit,
    puzzle,
    keyStone
}
