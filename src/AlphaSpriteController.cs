/*
 * Component holding a public alpha float and a private Color, with no methods.
 */
using UnityEngine;

public class AlphaSpriteController : MonoBehaviour
{
	public float alpha;
	Color color;
}
