using System.IO;
using UnityEngine;

/// <summary>Starts the game through the example's scene, as `dotnet run --project example` does.</summary>
public static class Boot
{
    public static string NewPrefs()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName() + ".prefs");
        File.Delete(path);
        return path;
    }

    /// <summary>Starts with these saves and waits until the main menu is up.</summary>
    public static void ToMenu(string prefs)
    {
        Program.Start("game", prefs, 1);
        Program.Wait(10f);
    }
}
