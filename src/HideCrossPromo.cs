/*
 * Hides the UIController's cross-promo window by deactivating its GameObject.
 */
using UnityEngine;

public class HideCrossPromo : MonoBehaviour
{
	public void TurnOffCrossPromo()
	{
		UIController.Instance.crossPromoWindow.SetActive(false);
	}
}
