/*
 * Moves a room tile between visual states by toggling its normal, active and border children and,
 * when assigned, driving its Animator. Select shows only the border and plays the select clip.
 * Enter adds the active layer and picks room type 0. Exit falls back to Select. Deselect restores
 * the normal look and clears the animator's active flag.
 */
using UnityEngine;

public class RoomSelect : MonoBehaviour {
    public Transform normal;
    public Transform active;
    public Transform border;
    public Animator animator;
    public ButtonSwap quickButton;
    public ButtonSwap selectButton;
	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
	void Update () {
	
	}

    public void Select(GameObject obj = null) {
        normal.gameObject.SetActive(false);
        active.gameObject.SetActive(false);
        border.gameObject.SetActive(true);

        if (animator != null) {
            animator.SetBool("active", true);
            animator.Play("room1Select");
        }
    }
    public void Enter(GameObject obj = null)
    {
        active.gameObject.SetActive(true);
        if (animator != null) {
            animator.Play("room1Selected");
        }
        selectRoomType(0);
    }
    public void Exit(GameObject obj = null){
        Select();
    }

    /// <summary>
    /// Type 0 highlights the quick button and any other value highlights the select button; nothing
    /// happens if either button is unassigned.
    /// </summary>
    public void selectRoomType(int type) {
        if (quickButton == null || selectButton == null) 
            return;
        if (type == 0) {
            quickButton.active();
            selectButton.deactive();
        } else {
            quickButton.deactive();
            selectButton.active();
        }
    }
    public void Deselect(GameObject obj = null)
    {
        normal.gameObject.SetActive(true);
        active.gameObject.SetActive(false);
        border.gameObject.SetActive(false);
        if (animator != null) {
            animator.SetBool("active", false);
            animator.Play("room1Normal");
        }

    }
}
