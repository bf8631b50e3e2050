/*
 * Tags an object with a single index number set in the inspector.
 */
using UnityEngine;

public class DekorScript : MonoBehaviour
{
	public int index;
}
