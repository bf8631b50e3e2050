/*
 * Turns off Unity's default logger for the whole app once this component's Awake runs. Its static
 * logging methods all have empty bodies, so calls to them do nothing.
 */
using UnityEngine;

public class Log : MonoBehaviour
{
    private void Awake()
    {
        Debug.unityLogger.logEnabled = false;
    }

    public static void Message(string message)
    {
    }

    public static void State(string message)
    {
    }

    public static void Var(string message)
    {
    }

    public static void Game(string message)
    {
    }

    public static void Error(string message)
    {
    }

    public static void Warning(string message)
    {
    }
}
