/*
 * Tags a decor object with its DecorType and an index number.
 */
using UnityEngine;

public class DecorScript : MonoBehaviour
{
	public DecorType decorType;

	public int index;
}
