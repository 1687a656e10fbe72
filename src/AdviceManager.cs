using System.Collections.Generic;

/// <summary>
/// Remembers which advice the player has taken, so it is not offered again for that building.
/// </summary>
public class AdviceManager
{
    private HashSet<KeyValuePair<Adviser.AdviceType, int>> _takenAdvices = new HashSet<KeyValuePair<Adviser.AdviceType, int>>();

    public void TakeAdvice(Adviser.AdviceType type, int userBuildingId)
    {
        _takenAdvices.Add(new KeyValuePair<Adviser.AdviceType, int>(type, userBuildingId));
        GameManager.instance.GUI.HideAdvicePanel();
    }

    public bool IsAdviceTaken(Adviser.AdviceType type, int userBuildingId)
    {
        return _takenAdvices.Contains(new KeyValuePair<Adviser.AdviceType, int>(type, userBuildingId));
    }
}
