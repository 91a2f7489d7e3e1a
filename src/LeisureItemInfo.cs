/*
 * Fills one room entry from a LeisureRoom: minimum cost, formatted bet, online count and blinds
 * text, and keeps the room's id, type and name on public fields. The title image is swapped for a
 * sprite chosen by exact match on the room name, and a child named "Image" is hidden for room ids
 * below 203.
 */
using com.garvenix.texas.net;
using UnityEngine;
using UnityEngine.UI;

public class LeisureItemInfo : MonoBehaviour {

    public Text ui_maxCoins;
    public Text ui_onLineNums;
    public Text ui_cihps;

    public int ROM_TYPE= -1;
    public int ROM_ID;
    public Image ui_title_image;

    public Sprite[] ui_room_title_sprites;

    public long cost;
    public string roomName;

	void Start () {
	 
	}
	
	void Update () {
	
	}

    public void init(LeisureRoom room,int type)
    {
		cost = room.min;
		ui_maxCoins.text=Util.formatChips(room.bet); 
        ROM_ID = room.type;
		ROM_TYPE = type;
		ui_onLineNums.text = "在线人数："+room.count;
 
		// Blinds show half the limit and the full limit; for example, a limit of 200 is shown as
		// the formatted values of 100 and 200.
		ui_cihps.text="盲注："+Util.formatChips(room.limit / 2)+"/"+ Util.formatChips(room.limit);

		roomName = room.name;

        // Without a title image or a name, the sprite set in the inspector stays as it is.
        if (ui_title_image != null && room.name!=null)
        {
            Sprite temp = getSpriteByRoomName(room.name);
            if (temp != null)
            {
                ui_title_image.overrideSprite = temp;
            }
        }

		// Find without a path searches only direct children; the child stays as it is for ids of
		// 203 and above.
		var temp2 =  this.transform.Find("Image");
		if(temp2!=null && ROM_ID<203){
			temp2.gameObject.SetActive(false);
		}

		
	}

    /// <summary>
    /// Returns null for any name other than the five listed, which leaves the current sprite in
    /// place; the array must hold at least five sprites for indices 0 to 4.
    /// </summary>
    public Sprite getSpriteByRoomName(string name)
    {
        Sprite re=null;
        if (name == "白手起家")
        {
            re = ui_room_title_sprites[0];
        }
        else if (name == "丰衣足食")
        {
            re = ui_room_title_sprites[1];
        }
        else if (name == "财运亨通")
        {
            re = ui_room_title_sprites[2];
        }
        else if (name == "腰缠万贯")
        {
            re = ui_room_title_sprites[3];
        }
        else if (name == "富甲一方")
        {
            re = ui_room_title_sprites[4];
        }
        return re;
    }
}
