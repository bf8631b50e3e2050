using UnityEngine;

/// <summary>
/// Badge on a bottom menu button: newOrFull true shows the "new" mark, false the "full" mark
/// (cards enough to upgrade).
/// </summary>
public class MenuNewStuffVisualizer : MonoBehaviour
{
    [Header("Objects")]
    public CustomAnimation thisAnim;
    public GameObject objNew;
    public GameObject objFull;

    [Header("Variables")]
    public bool isVisible;
    public bool newOrFull = true;

    public void Show()
    {
        objNew.SetActive(newOrFull);
        objFull.SetActive(!newOrFull);
        isVisible = true;
        thisAnim.Show(0);
    }

    public void Hide()
    {
        isVisible = false;
        thisAnim.Hide(0);
    }
}
