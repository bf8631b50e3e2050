/*
 * On Awake, adds one child Image per sprite in icons, named icon0, icon1 and so on; the icon field
 * ends up holding only the last one.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconPreview : MonoBehaviour {

	public Sprite[] icons;
	private GameObject icon;

	void Awake() {
		for(int i=0;i<icons.Length;i++){
			icon=new GameObject("icon"+i);
			icon.transform.SetParent(this.gameObject.transform);
			icon.AddComponent<RectTransform>();
			icon.AddComponent<Image>();
			icon.GetComponent<Image>().sprite=icons[i];
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
