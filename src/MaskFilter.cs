/*
 * Cuts a transparent rectangular hole in the background image wherever the mask image overlaps it,
 * so the area under the mask shows through. Both rects are shifted by their local positions and
 * compared pixel by pixel in that shared space. The result replaces the background's sprite. The
 * mask image is made fully transparent but keeps a click handler, so clicks on the hole and on the
 * dimmed area can be told apart.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskFilter : MonoBehaviour {
	public Image ui_mask_image;
	public Image ui_background_image;

	public System.Action OnMaskClickedListener;
	public System.Action OnBackgroundClickedListener;

	void Awake () {
		/*--- draw background mask texture --------------------*/
		Rect mask_rect = ui_mask_image.GetPixelAdjustedRect();
		Rect foreground_rect = ui_background_image.GetPixelAdjustedRect();

		Vector3 pos = ui_mask_image.transform.localPosition;
		mask_rect.x = mask_rect.x + pos.x;
		mask_rect.y = mask_rect.y + pos.y;

		Vector3 pos1 = ui_background_image.transform.localPosition;
		foreground_rect.x = foreground_rect.x + pos1.x;
		foreground_rect.y = foreground_rect.y + pos1.y;

		Color32 foreground = ui_background_image.color;
		// Convert.ToInt32 rounds to the nearest integer instead of truncating, so a width of 99.6
		// gives 100 pixels.
		int width = System.Convert.ToInt32(foreground_rect.width);
		int height = System.Convert.ToInt32(foreground_rect.height);
		Color32[] colors = new Color32[width*height];

		Color32 clear = new Color32(0, 0, 0, 0);
		// The texture is filled in row order from the bottom-left. With width 100, i = 205 gives x
		// = 5 and y = 2.
		for (int i = 0; i < width*height; i++) {
			int x = i % width;
			int y = i / width;
			Vector2 pos3 = new Vector2(x + foreground_rect.x, y + foreground_rect.y);
			if (mask_rect.Contains(pos3)) {
				colors[i] = clear;
			} else {
				colors[i] = foreground;
			}
		}
		Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		texture.SetPixels32 (colors);
		texture.Apply ();

		Sprite newSprite = Sprite.Create (texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
		ui_background_image.sprite = newSprite;
		ui_background_image.overrideSprite = newSprite;
		ui_background_image.SetNativeSize();
		// Only the alpha is cleared, so the mask still takes the raycast for its click listener
		// below.
		ui_mask_image.color = new Color(0, 0, 0, 0);
		ui_background_image.gameObject.SetActive (true);

		EventTriggerListener.Get (ui_mask_image.gameObject).onClick = (o) => {
			if(OnMaskClickedListener != null) {
				OnMaskClickedListener();
			}
		};
		EventTriggerListener.Get (ui_background_image.gameObject).onClick = (o) => {
			if(OnBackgroundClickedListener != null) {
				OnBackgroundClickedListener();
			}
		};
	}
}
