using System;
using System.Collections.Generic;

/// <summary>
/// One artifact kind and how many of its pieces were collected. The id is also the sprite index
/// into X.sprArtifacts; the definitions come from the table below.
/// </summary>
[Serializable]
public class SingleArtifact
{
    public int sprID;
    public int collected;
    public int requierd;
    /// <summary>
    /// Gems paid when the completed artifact is sold.
    /// </summary>
    public int reward;
    /// <summary>
    /// Localization keys: "ART_" + stem + "1" is the name and + "2" the description.
    /// </summary>
    public string strName;
    public string strDescr;

    static readonly string[] stems = { "CUT", "SHA", "PEA", "RIN", "STA", "SKU", "CHA", "SIT", "HEL", "SNA", "BRO" };
    static readonly int[] required = { 10, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 };
    static readonly int[] rewards = { 5, 6, 7, 8, 9, 10, 12, 14, 16, 18, 20 };

    /// <summary>
    /// A new artifact of kind id with nothing collected.
    /// </summary>
    public SingleArtifact(int id)
    {
        sprID = id;
        collected = 0;
        requierd = required[id];
        reward = rewards[id];
        strName = "ART_" + stems[id] + "1";
        strDescr = "ART_" + stems[id] + "2";
    }

    /// <summary>
    /// The number of artifact kinds; ids run from 0 to this minus one.
    /// </summary>
    public static int GetArtifactCount()
    {
        return stems.Length;
    }

    /// <summary>
    /// Reads the list saved under the suffix, in its saved order, as id/collected pairs. A missing
    /// key gives an empty list.
    /// </summary>
    public static List<SingleArtifact> LoadAll(string suffix)
    {
        List<SingleArtifact> list = new List<SingleArtifact>();
        int[] data = PlayerPrefsX.GetIntArray("artifacts_" + suffix);
        for (int i = 0; i + 1 < data.Length; i += 2)
        {
            SingleArtifact art = new SingleArtifact(data[i]);
            art.collected = data[i + 1];
            list.Add(art);
        }
        return list;
    }

    public static void SaveAll(List<SingleArtifact> list, string suffix)
    {
        int[] data = new int[list.Count * 2];
        for (int i = 0; i < list.Count; i++)
        {
            data[i * 2] = list[i].sprID;
            data[i * 2 + 1] = list[i].collected;
        }
        PlayerPrefsX.SetIntArray("artifacts_" + suffix, data);
    }
}
