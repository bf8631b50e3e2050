/*
 * SpikeIn fires the SpikeIn trigger on the assigned Animator.
 */
using UnityEngine;

public class SpikeTrigger : MonoBehaviour
{
	public Animator anim;

	public void SpikeIn()
	{
		anim.SetTrigger("SpikeIn");
	}

}
