/*
 * Holds one card store entry's amount, id and name, and shows its cost. When an image path is
 * given, it loads a sprite for it through FileUtil.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity {
	public class MallCardItems : MonoBehaviour {

		public Text ui_cost;
		public Image ui_image = null;

		public int amount = 0;
		public string itemId = null;
		public string itemName = null;

		// Use this for initialization
		void Start () {

		}

		// Update is called once per frame
		void Update () {

		}

		public void init(int amount, string itemId, string cost, string image, string itemName)
		{
			this.amount = amount;
			this.itemId = itemId;
			this.itemName = itemName;
			ui_cost.text = cost;

			// With a null or empty path, or a load that returns null, the image keeps its current
			// sprite. The sprite is set inside the callback, so it can appear after init returns.
			if (image != null && image != string.Empty) {
				FileUtil.getInstance().loadfile<Sprite>(image, (Sprite sp) => {
					if (sp != null) {
						ui_image.overrideSprite = sp;
					}
				});
			}
		}
	}
}
