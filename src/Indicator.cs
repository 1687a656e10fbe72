/// <summary>
/// Indicator kinds as int constants: 0 for none, 1 for an exclamation mark.
/// </summary>
public static class Indicator
{
    public const int NO_INDICATOR = 0;
    public const int EXCLAMATION_INDICATOR = 1;
}
