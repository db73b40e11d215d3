/// <summary>
/// Something done when its object dies or breaks (HealthEnemy, WallHP and PopCorn run every
/// ActionAfter on the object).
/// </summary>
public interface ActionAfter
{
    void DoIt();
}
