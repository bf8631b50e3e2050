/*
 * Triggers the camera rig's animator when a game starts, and shakes the player camera by setting
 * its local position to random offsets for a short time. PlayGame and MainMenuIn hand progress
 * saving and menu work to UIController. MainMenuIn also asks CoinBarController to build its coin
 * pool. When the last running shake finishes, it puts back the local position the camera had
 * before the first of them started.
 */
using System.Collections;
using UnityEngine;

public class CameraMovementScript : MonoBehaviour
{
	public Transform[] targets;

	public Transform[] targetsAfterDie;

	public Animator animator;

	public PlayerController_1 playerController;

	public Camera playerCamera;

	public static bool ROTAION_STARTED;

	public static bool JUMP_STARTED;

	public static bool SLIDE_STARTED;

	public static bool RESET_ROTATION;

	public static bool IS_UNDER_OBSTACLE;

	public float decreaseValue;

	private Quaternion rotation;

	private Transform tempTrans;

	private float r;

	private Transform _tCamera;

	private bool _bMoveCameraDown;

	private Quaternion _qStarterRotation;

	private Vector3 _v3ShakeStarterPos;

	private int _iShakesRunning;

	public void TurnOffAnimator()
	{
		animator.enabled = false;
	}

	/// <summary>
	/// Allows a revive for the new run and saves progress before setting the animator's GameStart
	/// trigger.
	/// </summary>
	public void PlayGame()
	{
		UIController.Instance.canCallRevive = true;
		UIController.Instance.SaveProgress();
		animator.SetTrigger("GameStart");
	}

	public void MainMenuIn()
	{
		UIController.Instance.SaveProgress();
		UIController.Instance.MainMenuIn();
		CoinBarController.Instance.InstantiatePoolOfCoins();
	}

	public void SmallCameraShake()
	{
		StartCoroutine(Shake(0.12f, 0.07f));
	}

	public void BigCameraShake()
	{
		StartCoroutine(Shake(0.2f, 0.12f));
	}

	public void StartShake(Properties properties)
	{
	}

	/// <summary>
	/// On each rendered frame the camera goes to a random offset within plus or minus magnitude on
	/// every axis, and elapsed grows by the fixed timestep; with a 0.02 s step, a 0.2 s shake lasts
	/// about ten frames.
	/// </summary>
	private IEnumerator Shake(float duration, float magnitude)
	{
		if (_iShakesRunning++ == 0) _v3ShakeStarterPos = playerCamera.transform.localPosition;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			float x = Random.Range(-1f, 1f) * magnitude;
			float y = Random.Range(-1f, 1f) * magnitude;
			float z = Random.Range(-1f, 1f) * magnitude;
			playerCamera.transform.localPosition = new Vector3(x, y, z);
			elapsed += Time.fixedDeltaTime;
			yield return null;
		}
		if (--_iShakesRunning == 0) playerCamera.transform.localPosition = _v3ShakeStarterPos;
	}

	private float DampingCurve(float x, float dampingPercent)
	{
		x = Mathf.Clamp01(x);
		float a = Mathf.Lerp(2f, 0.25f, dampingPercent);
		float falloff = 1f - Mathf.Pow(x, a);
		return falloff * falloff * falloff;
	}

	public void StartRunning()
	{
	}

	public void PlayerDied()
	{
	}

	public void PlayerRespawn()
	{
	}

	public void Restart()
	{
	}

	private void FixedUpdate()
	{
	}
}
