/*
 * Appends a CPAPI JSON-like command line to Debug.Log text so a console add-on can filter or watch
 * messages; Clear does nothing.
 */
using UnityEngine;

/// <summary>
/// C# Debug API
/// <code>
/// // Examples:
/// ConsoleProDebug.Clear();
/// ConsoleProDebug.LogToFilter("This is a logged text", "MyMessage");
/// ConsoleProDebug.Watch("Variable", this.variable.ToString());
/// </code>
/// </summary>
public static class ConsoleProDebug
{
	public static void Clear()
	{
	}

	public static void LogToFilter(string inLog, string inFilterName)
	{
		Debug.Log(inLog + "\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"" + inFilterName + "\"}");
	}

	public static void Watch(string inName, string inValue)
	{
		// Example: Watch("hp", "3") logs "hp : 3", then a Watch command naming hp.
		Debug.Log(inName + " : " + inValue + "\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"" + inName + "\"}");
	}
}
