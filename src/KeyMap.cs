/*
 * Works out which item index focus moves to when a direction key is pressed. It does this either
 * over a row-major grid of count items with cols columns, or from an explicit per-index table.
 * Grid mode keeps a bans array, where 1 marks an index to skip; ban, deBan and resetBan edit it,
 * and getNext consults it through isBan. The edge flag chooses between stopping at borders (true)
 * and wrapping around (false).
 */
using System;
using UnityEngine;
using System.Collections;

public class KeyMap
{
	public int count;
	private int cols = 1;
	private int rows;
	/// <summary>
	/// Also decides how isBan treats indices off the grid.
	/// </summary>
	public bool edge = false;

	public bool customed = false;
	/// <summary>
	/// Keys are item indices as decimal strings; values are Hashtables with "left", "right", "up"
	/// and "down" entries.
	/// </summary>
	private Hashtable customedMap;

	private int[] bans;

	public enum Direct
	{
		LEFT,
		RIGHT,
		UP,
		DOWN
	}

	public KeyMap (int count = 0, int cols = 1, int rows = 0)
	{
		this.count = count;
		this.cols = cols;
		this.rows = rows;
		// One slot per item, all 0 (not banned) to start.
		this.bans = new int[this.count];
	}

	/// <summary>
	/// bans stays null here, so ban and deBan do nothing and isBaned returns false.
	/// </summary>
	public KeyMap (Hashtable customedMap)
	{
		customed = true;
		this.customedMap = customedMap;
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
	
	}

	/// <summary>
	/// index must lie in 0..count-1, or the array access throws.
	/// </summary>
	public void ban (int index)
	{
		if (this.bans != null) {
			this.bans [index] = 1;
		}
	}

	public void deBan (int index)
	{
		if (this.bans != null) {
			this.bans [index] = 0;
		}
	}

	public bool isBaned (int index)
	{
		if (this.bans != null) {
			return this.bans [index] == 1;
		}
		return false;
	}
	
	/// <summary>
	/// Clears every ban and also resizes the array to the current count.
	/// </summary>
	public void resetBan ()
	{
		this.bans = new int[count];
	}
	
	/// <summary>
	/// When wrapping, off-grid indices count as banned so the searches walk past them; when
	/// clamping, they count as free.
	/// </summary>
	private bool isBan (int index)
	{
		if ((index < 0)) {
			return !edge;
		} else if (index + 1 > bans.Length) {
			return !edge;
		} else if ((index < bans.Length && index > -1)) {
			return bans [index] == 1;
		}

		return false;
	}
	
	public int getNext (Direct direct, int index = 0)
	{
		if (customed) {
			return getNextCustomed (direct, index);
		}
		
		// Example: count 7, cols 3, index 5 gives row 1 and col 2, getRowMax 3, and getColMax(1)
		// 2.
		index = Math.Min (index, count - 1);
		
		int row = index / cols;
		int col = Convert.ToInt16 (Mathf.Floor (index * 1.0f % cols));
		int colm = getColMax (row);
		int rowm = getRowMax ();
		// getColMax gives -1 on a full last row (count 6, cols 3, row 1: 0 - 1), which is replaced
		// by the true last column.
		if (colm == -1) {
			colm = cols - 1;
		}
		
		// Steps one column left. Past column 0 it stays at 0 under edge, or wraps to this row's
		// last column. It then skips banned cells and stops if it comes back to the start column.
		if ((direct) == Direct.LEFT) {
			int colIndex = col;

			col -= 1;

			if (col <= -1) {
				if (edge) {
					col = 0;
				} else {
					col = colm;
				}
			}
			while (col != colIndex && isBan (row * cols + col)) {
				col -= 1;
				if (col <= -1) {
					if (edge) {
						col = 0;
						if (isBan (row * cols + col)) {
							// If clamped to column 0 and that cell is banned too, focus stays on
							// the original column.
							col = colIndex;
							break;
						}
					} else {
						col = colm;
					}
				}
			}

			if (col <= -1) {
				if (edge) {
					col = 0;					
				} else {
					col = colm;
				}
			}
		} else if (direct == Direct.RIGHT) {
			// Mirrors LEFT. When the next cell is free the loop is skipped, and the check after it
			// wraps or clamps a column beyond colm.
			int colIndex = col;
			col += 1;
			while (col != colIndex && isBan (row * cols + col)) {
				col += 1;
				if (col > colm) {
					if (!edge) {
						col = 0;
					} else {
						col = colm;
						if (isBan (row * cols + col)) {
							col = colIndex;
							break;
						}
					}
				}
			}
			
			if (col > colm) {
				if (!edge) {
					col = 0;
				} else {
					col = colm;
				}
			}
		} else if (direct == Direct.UP) {
			// Steps up one row and keeps walking up, and leftward within a row, while the target
			// is banned. Going above row 0 wraps to the last row.
			row -= 1;
			int index2 = 0;
			int colIndex = col;
			while (isBan (row * cols + col)) {
				row -= 1;				
				if (row <= -1) {
					row = rowm - 1;
					
					if (isBan (row * cols + col)) {
						col -= 1;
					}
				} else {
					col -= 1;
					if (col <= -1) {
						row -= 1;
						col = colIndex;
					}
				}
			}
		
			// A negative row clamps to the top row under edge, or otherwise jumps to the last row.
			if (row < 0) {
				if (!edge) {
					row = rowm - 1;
					col = colm - 1;
				} else {
					row = 0;
				}
			}
			
			// A cell past the last item (in a short last row) moves up one more row. For count 7
			// and cols 3, index 8 falls back to row 1.
			index2 = row * cols + col;
			if (index2 > count - 1) {
				row -= 1;
			}
		} else if (direct == Direct.DOWN) {
			// Steps down one row and walks leftward while the target is banned. Once row exceeds
			// the row count it wraps to row 0.
			row += 1;
			int index2 = 0;
			int colIndex = col;
			while (isBan (row * cols + col)) {
				if (row > rowm) {
					row = 0;
					
					if (isBan (row * cols + col)) {
						col -= 1;
					}
				} else {
					col -= 1;
					if (col <= -1) {
						row += 1;
						col = colIndex;
					}
				}
			}
			// Example: count 7, cols 3, going down from index 4 reaches index 7, which is past 6.
			// Without edge this wraps to row 0, giving index 1.
			index2 = row * cols + col;
			if (index2 > count - 1) {
				if (!edge) {
					row = 0;
				} else {
					row = rowm - 1;
				}
			}
			
			if (row >= rowm) {
				if (!edge) {				
					row = 0;
				} else {	
					row = rowm - 1;
				}
			}
		}
		// The final cap keeps any clamped result within the last item.
		return Math.Min (row * cols + col, count - 1);
	}
	
	/// <summary>
	/// Returns index unchanged when the table, the entry or the direction is missing.
	/// Convert.ToInt32 accepts numbers or numeric strings and throws on other text.
	/// </summary>
	private int getNextCustomed (Direct direct, int index = 0)
	{
		if (customedMap == null) {
			return index;
		}
		
		Hashtable map = customedMap ["" + index] as Hashtable;
		if (map == null) {
			Debug.Log ("no map");
			return index;
		}
		
		if (direct == Direct.LEFT) {
			if (map ["left"] == null) {
				return index;
			}
			string left = map ["left"].ToString ();
			if (left != null) {
				return Convert.ToInt32 (left);
			}
		} else if (direct == Direct.RIGHT) {
			if (map ["right"] == null) {
				return index;
			}
			string right = map ["right"].ToString ();
			if (right != null) {
				return Convert.ToInt32 (right);
			}
		} else if (direct == Direct.UP) {
			if (map ["up"] == null) {
				return index;
			}
			string up = map ["up"].ToString ();
			if (up != null) {
				return Convert.ToInt32 (up);
			}
		} else if (direct == Direct.DOWN) {
			if (map ["down"] == null) {
				return index;
			}
			string down = map ["down"].ToString ();
			if (down != null) {
				return Convert.ToInt32 (down);
			}
		}
		
		return index;
	}

	/// <summary>
	/// Full rows end at cols - 1, and the last row ends at count % cols - 1. For example, count 7
	/// and cols 3 give row 2 the last column 0.
	/// </summary>
	private int getColMax (int row)
	{
		int rowm = getRowMax ();
		if (row == 0 && Mathf.FloorToInt (count * 1.0f % cols) == 0) {
			return cols - 1;
		}
		return row < (rowm - 1) ? cols - 1 : Mathf.FloorToInt (count * 1.0f % cols) - 1;
	}

	/// <summary>
	/// Rows rounded up: count 7 and cols 3 give 3.
	/// </summary>
	private int getRowMax ()
	{
		return Mathf.CeilToInt (count * 1.0f / cols);
	}
}
