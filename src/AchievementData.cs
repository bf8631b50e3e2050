/*
 * Holds an achievement's two text labels, a condition number and a completion flag.
 */
using TMPro;
using UnityEngine;

public class AchievementData : MonoBehaviour
{
	public TextMeshPro nameOfAchievement;

	public TextMeshPro textInside;

	public bool isCompleted;

	public int condition;

	public void SetToComplete()
	{
		isCompleted = true;
	}
}
