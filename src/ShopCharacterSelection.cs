/*
 * Shows one shop character in a preview with its own camera and plays an animation on it.
 * ShowWithID hides every model and turns off the three animators, then enables the camera plus
 * only the model and animator the id selects; a locked character gets the idle trigger. The id is
 * kept in tempCharacter so Unlock can later fire that character's own trigger. Deactivate turns
 * the animators and camera off again.
 */
using UnityEngine;

public class ShopCharacterSelection : MonoBehaviour {
    [Header("Objects")]
    public GameObject charCamera;
    public Camera camCharCamera;
    public GameObject[] objMales;
    public GameObject[] objFemales;
    public GameObject objHans;
    public Animator animMales;
    public Animator animFemales;
    public Animator animHans;
    public string[] trigMale;
    public string[] trigFemale;
    public string[] trigHans;
    public string trigIdle = "idle";
    /// <summary>
    /// Stays -1 until ShowWithID runs, and Unlock indexes with it, so ShowWithID must come first.
    /// </summary>
    public int tempCharacter = -1;

    void Start() {
        animMales.enabled = false;
        animFemales.enabled = false;
        animHans.enabled = false;
        charCamera.SetActive(false);
    }

    public void ShowWithID(int id, bool unlocked) {
        tempCharacter = id;
        for (int i = 0; i < objMales.Length; i++) { objMales[i].SetActive(false); }
        for (int i = 0; i < objFemales.Length; i++) { objFemales[i].SetActive(false); }
        objHans.SetActive(false);
        animMales.enabled = false;
        animFemales.enabled = false;
        animHans.enabled = false;
        charCamera.SetActive(true);
        Log.Var(id + " " + ((id + 1) % 4));

        // This test must come first, because 27 also passes (id + 1) % 4 == 0 and would otherwise
        // be read as a female id.
        if (id == 27) { // hans
            camCharCamera.fieldOfView = 75;
            animHans.enabled = true;
            objHans.SetActive(true);
            if (unlocked) { animHans.SetTrigger(trigHans[0]); }
            else { animHans.SetTrigger(trigIdle); }
        } else if ((id + 1) % 4 == 0) { // female
            camCharCamera.fieldOfView = 60;
            animFemales.enabled = true;
            // Female ids are 3, 7, 11 and so on, and (id - 3) / 4 maps 3 to 0 and 7 to 1.
            objFemales[(id - 3) / 4].SetActive(true);
            if (unlocked) { animFemales.SetTrigger(trigFemale[(id - 3) / 4]); }
            else { animFemales.SetTrigger(trigIdle); }
        } else { // male
            camCharCamera.fieldOfView = 60;
            animMales.enabled = true;
            // Male ids map by id / 4, the group of four ids they are in, so 1 and 5 give indexes 0
            // and 1; 0 and 2 also give 0, and 4 gives 1.
            objMales[id / 4].SetActive(true);
            if (unlocked) { animMales.SetTrigger(trigMale[id / 4]); }
            else { animMales.SetTrigger(trigIdle); }
        }
    }

    /// <summary>
    /// Repeats ShowWithID's branch order on the stored id, moving the shown character from idle to
    /// its own trigger.
    /// </summary>
    public void Unlock() {
        if (tempCharacter == 27) { // hans
            animHans.SetTrigger(trigHans[0]);
        } else if ((tempCharacter + 1) % 4 == 0) { // female
            animFemales.SetTrigger(trigFemale[(tempCharacter - 3) / 4]);
        } else { // male
            animMales.SetTrigger(trigMale[tempCharacter / 4]);
        }
    }

    public void Deactivate() {
        animMales.enabled = false;
        animFemales.enabled = false;
        animHans.enabled = false;
        charCamera.SetActive(false);
    }
}
