/*
 * Flies a chip object between two transforms with a DOTween move and passes chip amounts on to the
 * Chips component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class AnimateChip : MonoBehaviour
{
    public Button btn;

    public Text text;

    // Use this for initialization
    void Start ()
    {	 
	}

    // Update is called once per frame
    void Update ()
    {
	}

    void onClick()
    {
    }

    public void setChips(long chips)
    {
        this.GetComponent<Chips>().setChips(chips);
    }

    public void giveChips(Transform from,Transform to, float time = 1f, Action complete=null)
    {
        // Finishing any running tween first stops an earlier flight from fighting this one. The
        // zero-length move then snaps the chip to the start, and complete runs only after the
        // eased arrival.
        this.transform.DOKill(true);
        this.transform.DOMove(from.position, 0);
        this.transform.DOMove(to.position , time).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            if (complete != null)
            {
                complete();
            }
        }
        );
    }
}
