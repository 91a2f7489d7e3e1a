/*
 * On mobile builds only, loads an image from StreamingAssets when the object wakes and shows it as
 * the Image's override sprite. It can then restore the native size, set a fixed scale and shift
 * the position. Awake builds the URL, a coroutine fetches it with WWW, and a callback turns the
 * texture into a centred sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
public class AutoReplaceSprite : MonoBehaviour {

	public string SpriteFilePath;
	public Image ui_image;
	public bool bSetNativeSize = false;//是否归位原图片大小
	public bool bResetScale = false;//是否归为缩放比例
	public Vector3 v3Scale;//缩放比
	public Vector3 v3OffsetPosition; 

	void Awake () {

		if (!PublishConfig.bMobilePlatform) {
			return;
		}

		if (ui_image == null) {
			ui_image = this.gameObject.GetComponent<Image>();
		}

		if (ui_image != null && SpriteFilePath != null && SpriteFilePath != string.Empty) {
			string file = Application.streamingAssetsPath + "/" + SpriteFilePath;
			if (Application.platform != RuntimePlatform.Android) {
				file = "file://" + file;
			}
			loadFileByWWW (file, (w) => {
				if( w!=null && w.texture!=null){
					Texture2D texture = w.texture;
					Sprite sprite = Sprite.Create(texture,new Rect(0, 0, texture.width, texture.height),new Vector2(0.5f,0.5f));
					ui_image.overrideSprite=sprite;
					if(bSetNativeSize){
						ui_image.SetNativeSize();
					}
					if(bResetScale){
						ui_image.transform.localScale=v3Scale;
					}
					ui_image.transform.localPosition+=v3OffsetPosition;

				}
			});
		}
	}
	private void loadFileByWWW(string file, Action<WWW> cb)
	{
		StartCoroutine(_loadFileByWWW(file, cb));
	}
	IEnumerator _loadFileByWWW(string file, Action<WWW> cb)
	{
		WWW w = new WWW(file);
		// The callback runs before Dispose, so the WWW object is only valid inside it.
		yield return w;
		if (w.error == null)
		{
			cb(w);
		}
		else
		{
			Debug.Log("_load " + file + " error ..."+w.error);
			cb(null);
		}
		w.Dispose();
	}
}
