/*
 * Builds a stack of chip images that adds up to a bet amount. setChips clears the old children and
 * has calcChips break the amount into denominations grouped into piles of up to eight. calcWidth
 * then measures the row, and each chip is drawn with getChip and placed by setPosition. calcWidth
 * and setPosition advance the same layout counters, so setChips calls reset between them. Chips of
 * 100,000 and up go in 32-wide piles and smaller ones in 24-wide piles.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Chips : MonoBehaviour
{
    private const int PILE = 8;
    /// <summary>
    /// Layout cursor shared by calcWidth and setPosition: chips in the current pile (its height, 4
    /// units each), piles started, previous chip value, whether the current pile holds small chips,
    /// and finished big piles.
    /// </summary>
    private int indexChips = 0;
    private int indexPiles = 0;
    private long lastChip = 0;
    private bool isSmall = false;
    private int bigCount = 0;

	// Use this for initialization
	void Start ()
    {
	
	}

    public void reset()
    {
        Image[] images = transform.GetComponentsInChildren<Image>();
        for (int i = 0; i < images.Length; i++)
        {
            DestroyObject(images[i].gameObject);
        }
        indexChips = 0;
        indexPiles = 0;
        bigCount = 0;
        isSmall = false;
    }

    public void setChips(long bet)
    {
        // The first reset removes old chip images; the second clears the counters calcWidth
        // advanced, so setPosition starts from pile zero.
        reset();
        long[] chips = calcChips(bet);
        float w = calcWidth(chips);
        reset();
        for (int i = 0; i < chips.Length; i++)
        {
            long c = chips[i];
            if (c > 0)
            {
                GameObject obj = getChip(c);
                // Offsetting by half the width centres the row of piles; a single pile gives w =
                // 0.
                setPosition(obj, c, -w / 2);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Counts big and small piles using the same transitions as setPosition and returns 32 per big
    /// pile plus 24 per small pile, minus 8. For example, 2 big and 1 small give 2*32 + 24 - 8 =
    /// 80, so chips start at -40; one pile or none returns 0.
    /// </summary>
    private float calcWidth(long[] chips)
    {
        int sCount = 0;
        bigCount = 0;
        lastChip = 0;
        for(int i=0;i < chips.Length; i++)
        {
            long chip = chips[i];
            if (chip <= 0)
            {
                break;
            }
            indexChips++;
            if (lastChip == 0 && chip <= 50000)
            {
                isSmall = true;
            }

            if (lastChip == 0 && chip > 50000)
            {
                isSmall = false;
            }

            // A drop from a chip above 50,000 to one below 100,000 starts the small group in a new
            // pile.
            if (lastChip > 50000 && chip < 100000)
            {
                isSmall = true;
                indexChips = 0;
                sCount++;
            }

            if (indexChips >= 8)
            {
                if (!isSmall)
                {
                    bigCount++;
                }
                else
                {
                    sCount++;
                }
                indexChips = 0;
            }
            lastChip = chip;
        }
        if (indexChips > 0)
        {
            if (!isSmall)
            {
                bigCount++;
            }
            else
            {
                sCount++;
            }
        }

        float w = bigCount * 32 + sCount * 24 - 8;
        if (bigCount + sCount <= 1)
        {
            return 0;
        }
        return w;
    }

    /// <summary>
    /// Splits bet, capped at 200,000,000, greedily into denominations from 10,000,000 down to 10.
    /// Big chips (100,000 and up) and small chips are each piled by resortChips, then joined and
    /// ended with -1. Example: 1,250,000 gives 100000, 100000, 1000000, 50000, -1.
    /// </summary>
    private long[] calcChips(long bet)
    {
        bet = Math.Min(200000000L, bet);

        long[] chips = new long[500];

        int d1k = Convert.ToInt16(bet / 10000000);
        bet %= 10000000;
        int d5k = Convert.ToInt16(bet / 5000000);
        bet %= 5000000;
        int d1000k = Convert.ToInt16(bet / 1000000);
        bet %= 1000000;
        int d500k = Convert.ToInt16(bet / 500000);
        bet %= 500000;
        int d100k = Convert.ToInt16(bet / 100000);
        bet %= 100000;

        int d50k = Convert.ToInt16(bet / 50000);
        bet %= 50000;
        int d10k = Convert.ToInt16(bet / 10000);
        bet %= 10000;
        int d5000 = Convert.ToInt16(bet / 5000);
        bet %= 5000;
        int d1000 = Convert.ToInt16(bet / 1000);
        bet %= 1000;
        int d500 = Convert.ToInt16(bet / 500);
        bet %= 500;
        int d100 = Convert.ToInt16(bet / 100);
        bet %= 100;
        int d50 = Convert.ToInt16(bet / 50);
        bet %= 50;
        int d10 = Convert.ToInt16(bet / 10);
        bet %= 10;

        int i = 0;
        int k = 0;
        long[] tmp = new long[500];
        int t = 0;

        for (i = 0; i < d1k; i++) tmp[t++] = 10000000;
        for (i = 0; i < d5k; i++) tmp[t++] = 5000000;
        for (i = 0; i < d1000k; i++) tmp[t++] = 1000000;
        for (i = 0; i < d500k; i++) tmp[t++] = 500000;
        for (i = 0; i < d100k; i++) tmp[t++] = 100000;

        // k keeps the big-chip count so small chips are appended after them; -1 stops resortChips.
        k = t;
        tmp[t] = -1;
        tmp = resortChips(tmp);      

        Array.Copy(tmp, chips, t);

        tmp = new long[255];
        t = 0;

        for (i = 0; i < d50k; i++) tmp[t++] = 50000;
        for (i = 0; i < d10k; i++) tmp[t++] = 10000;
        for (i = 0; i < d5000; i++) tmp[t++] = 5000;
        for (i = 0; i < d1000; i++) tmp[t++] = 1000;
        for (i = 0; i < d500; i++) tmp[t++] = 500;
        for (i = 0; i < d100; i++) tmp[t++] = 100;
        for (i = 0; i < d50; i++) tmp[t++] = 50;
        for (i = 0; i < d10; i++) tmp[t++] = 10;

        // A remainder below 10 adds one extra 10 chip, so 1,005 shows as 1,000 + 10.
        if (bet > 0) tmp[t++] = 10;
        tmp[t] = -1;
        tmp = resortChips(tmp);

        for (i = 0; i < t; i++)
        {
            chips[k++] = tmp[i];
        }
        chips[k++] = -1;

        return chips;
    }

    /// <summary>
    /// Cuts a list ended by a zero or negative value into piles of PILE and reverses each pile, so
    /// smaller values come first within it. Reversing a part-filled pile moves its zero slots to
    /// the front, where the &gt; 0 test skips them. Example: 1000000, 100000, 100000, -1 becomes
    /// 100000, 100000, 1000000, -1.
    /// </summary>
    private long[] resortChips(long[] tmp)
    {
        int i = 0;
        long[] ret = new long[255];
        long[] p = new long[PILE];
        int r = 0;
        int l = 0;

        for (int c = 0; c < tmp.Length; c++)
        {
            long t = tmp[c];
            if (t > 0)
            {
                if (r >= PILE)
                {
                    Array.Reverse(p);
                    for (i = 0; i < PILE; i++)
                    {
                        if (p[i] > 0)
                        {
                            ret[l++] = p[i];
                        }
                    }
                    if (t > 0)
                    {
                        r = 0;
                        p = new long[PILE];
                        p[r] = t;
                    }
                    else
                    {
                        r--;
                    }
                }
                else if (t > 0)
                {
                    p[r] = t;
                }
                else
                {
                    r--;
                }
                r++;
            }
            else
            {
                Array.Reverse(p);
                for (i = 0; i < PILE; i++)
                {
                    t = p[i];
                    if (t > 0)
                    {
                        ret[l++] = t;
                    }
                }
                break;
            }
        }
        ret[l] = -1;
        return ret;
    }

    /// <summary>
    /// Adds a child Image showing Resources sprite common/chip/&lt;value&gt; at native size, named
    /// after the value.
    /// </summary>
    private GameObject getChip(long bet)
    {
        Sprite img = (Sprite)Resources.Load("common/chip/" + bet, typeof(Sprite));
        GameObject obj = new GameObject();
        obj.AddComponent<Image>();
        obj.GetComponent<Image>().sprite = img;
        obj.GetComponent<Image>().SetNativeSize();
        obj.transform.SetParent(transform);
        obj.name = bet.ToString();
        return obj;
    }

    /// <summary>
    /// Starts a new pile on the big-to-small drop or after eight chips, counting a finished big
    /// pile in bigCount. x adds 32 per finished big pile and 24 per other earlier pile, plus 4 for
    /// small piles, and y stacks chips 4 apart. Example: the ninth big chip gets indexPiles 1 and
    /// bigCount 1, so x = offset + 32 and y = 0.
    /// </summary>
    private void setPosition(GameObject obj, long bet, float offset)
    {
        if (lastChip > 50000 && bet < 100000)
        {
            isSmall = true;
            indexPiles++;
            indexChips = 0;
        }
        if (indexChips >= 8)
        {
            if (!isSmall)
            {
                bigCount++;
            }
            indexPiles++;
            indexChips = 0;
        }
        lastChip = bet;

        Vector3 pos = obj.GetComponent<RectTransform>().localPosition;
        pos.x = offset + bigCount * 32 + (indexPiles - bigCount) * 24 + (isSmall ? 4:0);
        pos.y = indexChips * 4;
        obj.GetComponent<RectTransform>().localPosition = pos;
        // SetParent in getChip keeps the world transform by default, which can leave a non-unit
        // local scale.
        obj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        indexChips++;
    }


}
