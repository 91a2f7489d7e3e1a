// Stand-in game server: cards (code = suit*16 + rank; suit 1..4, 4 = spades; rank 1 = ace .. 13 = king)
// and hand ranking. Hand types as the client names them: 1 royal flush .. 10 high card.
namespace GameServer;

static class Poker
{
    public static List<int> Deck()
    {
        var d = new List<int>();
        for (int s = 1; s <= 4; s++) for (int r = 1; r <= 13; r++) d.Add(s * 16 + r);
        for (int i = d.Count - 1; i > 0; i--) { int j = Random.Shared.Next(i + 1); (d[i], d[j]) = (d[j], d[i]); }
        return d;
    }

    static int Val(int c) { int r = c & 15; return r == 1 ? 14 : r; }

    /// <summary>Comparable score of five cards: category (0 high card .. 8 straight flush) then kickers.</summary>
    public static long Score5(IList<int> c)
    {
        var v = c.Select(Val).OrderByDescending(x => x).ToArray();
        bool flush = c.All(x => x >> 4 == c[0] >> 4);
        int high = 0;
        if (v.Distinct().Count() == 5) high = v[0] - v[4] == 4 ? v[0] : v[0] == 14 && v[1] == 5 ? 5 : 0;
        var g = v.GroupBy(x => x).OrderByDescending(x => x.Count()).ThenByDescending(x => x.Key).ToList();
        int cat = high > 0 && flush ? 8 : g[0].Count() == 4 ? 7 : g[0].Count() == 3 && g[1].Count() == 2 ? 6 : flush ? 5
            : high > 0 ? 4 : g[0].Count() == 3 ? 3 : g[0].Count() == 2 && g[1].Count() == 2 ? 2 : g[0].Count() == 2 ? 1 : 0;
        var keys = high > 0 ? new List<int> { high } : g.Select(x => x.Key).ToList();
        long s = cat;
        for (int i = 0; i < 5; i++) s = s * 16 + (i < keys.Count ? keys[i] : 0);
        return s;
    }

    /// <summary>Client hand type of a score: 1 royal flush, 2 straight flush, 3 quads, 4 full house,
    /// 5 straight, 6 flush, 7 three of a kind, 8 two pair, 9 pair, 10 high card.</summary>
    public static int Type(long score)
    {
        int cat = (int)(score >> 20);
        if (cat == 8) return (score >> 16 & 15) == 14 ? 1 : 2;
        return new[] { 10, 9, 8, 7, 5, 6, 4, 3 }[cat];
    }

    /// <summary>Best five of up to seven cards: score and the indexes of the five used.</summary>
    public static (long score, int[] idx) Best(IList<int> cards)
    {
        if (cards.Count < 5)
        {
            bool pair = cards.GroupBy(Val).Any(x => x.Count() > 1);
            return ((pair ? 1L : 0L) << 20, Enumerable.Range(0, cards.Count).ToArray());
        }
        (long, int[]) best = (-1, null);
        int n = cards.Count;
        for (int m = 0; m < 1 << n; m++)
        {
            if (System.Numerics.BitOperations.PopCount((uint)m) != 5) continue;
            var idx = Enumerable.Range(0, n).Where(i => (m >> i & 1) == 1).ToArray();
            long s = Score5(idx.Select(i => cards[i]).ToList());
            if (s > best.Item1) best = (s, idx);
        }
        return best;
    }

    public static readonly string[] Names = { "", "皇家同花顺", "同花顺", "四条", "葫芦", "顺子", "同花", "三条", "两对", "一对", "高牌" };
}
