/*
 * Replaces this object's Image sprite with externalMenu.png from StreamingAssets, loaded at Start
 * through a WWW coroutine. If the load fails, the callback gets null and the current sprite is
 * kept.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MenuIconAutoSet : MonoBehaviour {

	void Start () {
		autoSet ("externalMenu.png");
	}

	private void autoSet(string filename) {
		string @file = string.Empty;
		if (Application.platform == RuntimePlatform.Android) {
			@file = Application.streamingAssetsPath + System.IO.Path.DirectorySeparatorChar + filename;
		} else {
			@file = "file:///" + Application.streamingAssetsPath + System.IO.Path.DirectorySeparatorChar + filename;
		}

		// load externalMenu.png as sprite
		loadFileByWWW (@file, (w) => {
			if(w != null) {
				Texture2D texture = w.texture;
				Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				Image ui_image = gameObject.GetComponent<Image>();
				ui_image.overrideSprite = sprite;
				ui_image.SetNativeSize();
			}
		});
	}

	private void loadFileByWWW(string file, System.Action<WWW> cb) {
		StartCoroutine (_loadFileByWWW (file, cb));
	}
	private IEnumerator _loadFileByWWW(string file, System.Action<WWW> cb) {
		WWW w = new WWW(file);
		yield return w;
		// The callback runs before Dispose, so the texture is read while the WWW is still alive.
		if (w.error == null) {
			cb(w);
		}else {
			cb(null);
		}
		w.Dispose();
	}
}
