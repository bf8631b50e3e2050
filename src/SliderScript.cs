/*
 * Maps a child knob's local x, held between -1.5 and 1.5, to range in 0–1. Start places the knob
 * from range. Between SliderDown and SliderUp, Update moves the knob to the pointer's x as seen
 * through uiCamera, clamps it and recomputes range.
 */
using UnityEngine;

public class SliderScript : MonoBehaviour
{
    private float _fMin = -1.5f;
    private float _fMax = 1.5f;

    [Range(0, 1)]
    public float range;

    public Camera uiCamera;

    private bool _bSliding;

    private GameObject _gSlider;

    void Start()
    {
        _gSlider = transform.GetChild(0).gameObject;
        // Local x = range × 3 − 1.5, so range 0.5 puts the knob at 0.
        _gSlider.transform.localPosition = new Vector3((range * 3f) - (_fMin * -1f), _gSlider.transform.localPosition.y, _gSlider.transform.localPosition.z);
    }

    // Update is called once per frame
    void Update()
    {
        if (_bSliding)
        {
            _gSlider.transform.position = new Vector3(uiCamera.ScreenToWorldPoint(Input.mousePosition).x, _gSlider.transform.position.y, _gSlider.transform.position.z);
            _gSlider.transform.localPosition = new Vector3(Mathf.Clamp(_gSlider.transform.localPosition.x, _fMin, _fMax), _gSlider.transform.localPosition.y, _gSlider.transform.localPosition.z);
            // Inverse of Start: (x + 1.5) × 0.333; at x = 1.5 this gives 0.999.
            range = Mathf.Clamp((_gSlider.transform.localPosition.x + (_fMin * -1)) * 0.333f, 0, 1);
        }

    }

    public void SliderDown()
    {
        _bSliding = true;
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void SliderUp()
    {
        _bSliding = false;
    }
}
