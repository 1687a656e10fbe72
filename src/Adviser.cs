/// <summary>
/// Advice offered to the player about a building.
/// </summary>
public class Adviser
{
    public enum AdviceType
    {
        UpdateWarehouse
    }
}
