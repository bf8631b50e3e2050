using System;

/// <summary>
/// One shop upgrade, filled in the Inspector: its level (0 to 5, saved by X) and the coin price of
/// each next level.
/// </summary>
[Serializable]
public class SingleUpgrade
{
    public int upgLevel;
    /// <summary>
    /// prices[L] buys level L + 1, so five entries cover levels 0 to 4.
    /// </summary>
    public int[] prices;
}
