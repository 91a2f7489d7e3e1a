/*
 * Keeps one ButtonSwap in list highlighted and at most one selected, recorded in selectIndex.
 * hideAll, active and deselect leave the selected entry alone unless forced, and hide chooses
 * between calling deactive on the other buttons and turning their GameObjects off.
 */
using UnityEngine;

public class SingleSelect : MonoBehaviour {
	public ButtonSwap[] list;
	public bool hide = false;
	/// <summary>
	/// -1 when nothing is selected; only select(int) sets it and deselect clears it.
	/// </summary>
	int selectIndex =-1;

	// Use this for initialization
	void Start () {
	
	}
	
	public ButtonSwap get(int index)
	{
		if(list!=null && index>=0 && list.Length>index)
			return list[index];
		else {
			return null;
		}
	}

	public void hideAll(bool force = false)
	{
		if(list!=null)
		{
			int count = 0;
			foreach(ButtonSwap swap in list)
			{
				// Skips the selected entry unless force is set; count advances before the null
				// check so it stays equal to the list position.
				if(count==selectIndex && !force)
				{
					++count;
					continue;
				}
				++count;

				if(swap==null)
				{
					continue;
				}
				if(!hide)
				{
					swap.deactive();
				}else
				{
					if(swap.isActiveAndEnabled)
					{
						swap.gameObject.SetActive(false);
					}
				}

			}
		}
	}
	public void deactive(int index)
	{
		if(list!=null)
		{

			ButtonSwap swap = list[index];
			if(swap!=null &&index!=selectIndex)
			{

				swap.deactive();
			}
		}
	}
	public void active(int index,bool force = false)
	{
		hideAll(force);
		if(list!=null)
		{
			
			ButtonSwap swap = list[index];
			if(swap!=null)
			{
				// A selected button is not switched back to its active look unless forced.
				if(index!=selectIndex||force)
				{

				swap.active();
				}
			}
		}
	}
	public void active(ButtonSwap selected)
	{
		if(selected!=null)
		{
			selected.gameObject.SetActive(true); 
			selected.active();
			
		}



	}
	public void select(int index)
	{	
		// Forces every entry down, the previous selection included, before marking the new one.
		hideAll(true);
		if(list!=null)
		{
			
			ButtonSwap swap = list[index];
			if(swap!=null)
			{
				swap.gameObject.SetActive(true);
				swap.select();		
				selectIndex = index;
			}
		}

	}
	public void deselect(bool hide = false)
	{
		selectIndex = -1;
		if(hide)
		hideAll();
	}
	public void show(int index,bool force = false)
	{
		// While something is selected this returns unless forced; otherwise every entry is reset
		// and the entry at index is made visible.
		if(selectIndex>-1&&!force)
		{
			return;
		}
		if(list!=null)
		{
			foreach(ButtonSwap swap in list)
			{
				if(swap == null)
				{
					continue;
				}
				if(!hide)
				{
					swap.gameObject.SetActive(true); 
					swap.deactive();
				}else
				{
					swap.gameObject.SetActive(false); 
					swap.deactive();
				}
			
			}
			ButtonSwap selectSwap = list[index];
			if(selectSwap!= null)
			{
				selectSwap.gameObject.SetActive(true); 

			}
		}
	}
	public void select(ButtonSwap selected)
	{
		if(selected!=null)
		{
			selected.gameObject.SetActive(true); 
			selected.select();
			
		}


		
	}
}
