/*
 * Recolors a menu by walking the menu object and its active descendants and picking a theme color
 * from each object's name prefix.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorAdjuster : MonoBehaviour {
	public void AdjustMenuColors(GameObject menuObject) {
		Transform[] transforms = menuObject.GetComponentsInChildren<Transform>();
		foreach(Transform transform in transforms) {
			// Prefixes are tested in this order, so a name like "ImageButton" gets the image
			// color. Each matched object is expected to carry the matching Image or Text
			// component.
			if(transform.gameObject.name.StartsWith("Image")) {
				Image image = transform.gameObject.GetComponent<Image>();
				image.color = ColorManager.Instance.GetMenuButtonImageColor();
			}else if(transform.gameObject.name.StartsWith("Button")) {
				Image image = transform.gameObject.GetComponent<Image>();
				image.color = ColorManager.Instance.GetMenuButtonBackgroundColor();
			}else if(transform.gameObject.name.StartsWith("Text")) {
				Text text = transform.gameObject.GetComponent<Text>();
				text.color = ColorManager.Instance.GetTextColor();
			}else if(transform.gameObject.name.StartsWith("Background")) {
				Image image = transform.gameObject.GetComponent<Image>();
				image.color = ColorManager.Instance.GetSummaryBackgroundColor();
			}
		}
	}
}
