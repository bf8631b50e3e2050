/*
 * Resets a chest's visuals on enable; on collection it shrinks the chest while smoke and sparks
 * play, then hides the whole object one second after the shrink ends.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ChestCollectEffect : MonoBehaviour
{
    public Transform trChest;
    public ParticleSystem psSmoke;
    public ParticleSystem psSparks;
    public GameObject objBeforeChestCollider;

    private void OnEnable()
    {
        trChest.gameObject.SetActive(true);
        trChest.localScale = Vector3.one;
        objBeforeChestCollider.SetActive(true);
        psSmoke.gameObject.SetActive(true);
        psSparks.gameObject.SetActive(true);
    }

    public void CollectChest()
    {
        var seq = DOTween.Sequence();

        seq.Append(trChest.DOScale(0f, .25f));
        seq.AppendInterval(1);
        seq.AppendCallback(() => { gameObject.SetActive(false); });
        // Inserted at time zero, so both particle systems start together with the shrink rather
        // than after the appended steps.
        seq.InsertCallback(0, psSmoke.Play);
        seq.InsertCallback(0, psSparks.Play);
    }

    private void gl()
    {
        gameObject.SetActive(false);
    }
}
