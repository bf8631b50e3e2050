using UnityEngine;

/// <summary>
/// Marks the deals page of the menu scroll; it holds no logic of its own.
/// </summary>
public class DealsPage : MonoBehaviour
{
}
