using UnityEngine;

public class IdolMovingScript : MonoBehaviour
{
    public Transform playerTransform;

    private bool _bMoving;

    float speed = 1.2f;
    float step;
    float progress = 0;
    Vector3 starterPosition;

    // Use this for initialization
    void Start()
    {
        // Step is fixed from the physics timestep but applied each rendered frame, so speed varies
        // with frame rate.
        step = speed * Time.fixedDeltaTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (_bMoving)
        {
            // Slerp from the current position with a growing factor; the flight ends at progress 0.5,
            // about 21 steps at 0.02.
            progress += step;
            transform.position = Vector3.Slerp(transform.position, playerTransform.position,progress);
            if(progress >= 0.5f)
            {
                // Restored before hiding so the next StartMoving begins from the bar again.
                transform.position = starterPosition;
                _bMoving = false;
                gameObject.SetActive(false);
                UIController.Instance.AddIdol();
                AudioControllerScript.Instance.PlayCollectPowerUp();
            }
        }
    }

    public void StartMoving()
    {
        starterPosition = transform.position;
        transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        transform.localRotation = playerTransform.localRotation;
        progress = 0;
        _bMoving = true;
    }
}
