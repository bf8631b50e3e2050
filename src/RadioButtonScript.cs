/*
 * Component exposing TutorialOn and TutorialOff; those and OnEnable perform no actions.
 */
using UnityEngine;

public class RadioButtonScript : MonoBehaviour
{    

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
    }

    public void TutorialOn()
    {
    }

    public void TutorialOff()
    {
    }
}
