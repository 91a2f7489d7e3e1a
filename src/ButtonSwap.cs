/*
 * Switches a button between three looks: active, normal and selected. Each look is shown either by
 * showing one group of child objects and hiding the other two, or, when no groups are set, by
 * putting a single sprite on the Image as its override. active and select first call
 * hideAll(false) on the linked SingleSelect and set the Animator bool "active" to true; deactive
 * clears that bool.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSwap : MonoBehaviour {

	//单个图片
	public Sprite activeSprite;
	public Sprite normalSprite;
	public Sprite selectSprite;

	//多个图片
	public Transform[] activeSprites;
	public Transform[] normalSprites;
	public Transform[] selectSprites;
	
	public bool hover = false;
	public SingleSelect singleSelect;
	public Animator animator;

	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void active(GameObject obj=null){

        if (singleSelect != null)
        {
            singleSelect.hideAll(false);
        }

        // Group mode hides the normal and selected groups before showing the active one, so only
        // one look is visible at a time.
        if (activeSprites != null && activeSprites.Length > 0)
        {
            foreach (Transform item in normalSprites)
            {
                item.gameObject.SetActive(false);
            }
            foreach (Transform item in selectSprites)
            {
                item.gameObject.SetActive(false);
            }
            foreach (Transform item in activeSprites)
            {
                item.gameObject.SetActive(true);
                item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, item.transform.position.z);
            }
        }
        else if (activeSprite)
        {
            GetComponent<Image>().overrideSprite = activeSprite;
        }

		if (animator != null) {
			animator.SetBool("active",true);
		}
    }
    public void deactive(GameObject obj=null){
		// Reading the bool first means the parameter is only written when it is currently true.
		if(animator!=null && animator.GetBool("active")){
			animator.SetBool("active",false);
		}
        // Unlike active and select, deactive also takes group mode when only normalSprites is
        // filled; it then restores the normal group and hides the other two.
        if ((activeSprites != null && activeSprites.Length > 0) || (normalSprites != null && normalSprites.Length > 0))
        {
            foreach (Transform item in normalSprites)
            {
                item.gameObject.SetActive(true);
                item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, item.transform.position.z);
            }
            foreach (Transform item in activeSprites)
            {
                item.gameObject.SetActive(false);
            }
            foreach (Transform item in selectSprites)
            {
                item.gameObject.SetActive(false);
            }
        }
        else if (normalSprite != null)
        {
            GetComponent<Image>().overrideSprite = normalSprite;
        }
    }
    public void select(GameObject obj=null){
        if (singleSelect != null)
        {
            singleSelect.hideAll(false);
        }
        Debug.Log("select");

		// Selecting drives the same "active" animator flag as active, so the animator does not
		// tell the two states apart; only the shown sprites differ.
		if (animator != null) {
			animator.SetBool("active",true);
		}

        if (activeSprites != null && activeSprites.Length > 0)
        {
            foreach (Transform item in normalSprites)
            {
                item.gameObject.SetActive(false);
            }
            foreach (Transform item in activeSprites)
            {
                item.gameObject.SetActive(false);
            }
            foreach (Transform item in selectSprites)
            {
                item.gameObject.SetActive(true);
                item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, item.transform.position.z);
            }
        }
        else if (selectSprite != null)
        {
            GetComponent<Image>().overrideSprite = selectSprite;
        }
    }
}
