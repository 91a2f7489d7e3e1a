/*
 * Holds one poker table's state in public fields with no logic of its own, so callers read and
 * write it directly.
 */
namespace com.garvenix.texas.ui.scene
{
    public class TableInfo
    {
        public int limit;
        public int type;
        public int selfSit;
        public int button;
        public int card;
        public int[] cards = new int[5];
        /// <summary>
        /// Not allocated at construction, so it is null until some caller assigns it.
        /// </summary>
        public Player[] players;
        /// <summary>
        /// Status, pots, bets and sidePots each get nine slots up front, so indexes zero through
        /// eight are valid.
        /// </summary>
        public int[] status = new int[9];
        public long pot;
        public string name;
        public int time;
        public long[] pots = new long[9];
        public long maxBet;
        public long[] bets = new long[9];
        public string date = string.Empty;
        public long[] sidePots = new long[9];
        public System.Collections.Generic.Dictionary<string, Player> sitMap;
        public System.Collections.Generic.Dictionary<int, string> uidMap;
        public long count;
        public string uid = string.Empty;
        public int roomID;
        public bool isPlaying;
        public long myAllBets;
        public long nextBet;
        public long lastBet;
        public long raiseBet;
        public long cost;
        public int cardOpened;
        public int playCount;
        public int rank;
        public long jackPoint;
        /// <summary>
        /// Empty, so players, sitMap, uidMap and name start null, while the arrays and both strings
        /// keep their initializers.
        /// </summary>
        public TableInfo()
        {
        }
    }
}
