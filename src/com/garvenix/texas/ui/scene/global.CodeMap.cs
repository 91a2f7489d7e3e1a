/*
 * Declares two integer enums for one namespace: SystemCodes, whose members carry explicit numbers
 * from 2 to 59, and SystemProtocols, whose members are numbered implicitly from 0 upward.
 */
namespace com.garvenix.texas.ui.scene
{

    /// <summary>
    /// Every value is set explicitly, so reordering members leaves their numbers unchanged; most
    /// come in pairs with an OK value followed by its error value one higher, such as ENTER_OK 2
    /// and ENTER_ERROR 3.
    /// </summary>
    public enum SystemCodes
    {
        ENTER_OK = 2,
        ENTER_ERROR = 3,

        LEAVE_OK = 4,
        LEAVE_ERROR = 5,

        INFO_OK = 6,
        INFO_ERROR = 7,

        PROFILE_OK = 8,
        PROFILE_ERROR = 9,

        KICK_OK = 10,
        KICK_ERROR = 11,

        LOGINED_OK = 12,
        LOGINED_ERROR = 13,

        CHANGE_AVATAR_OK = 14,
        CHANGE_AVATAR_ERROR = 15,

        CHANGE_NICK_OK = 16,
        CHANGE_NICK_ERROR = 17,

        ONLINE_INFO = 18,
        SYSTEM_INFO = 19,
        MSG = 20,
        REFRESH = 21,

        ROOM_LIST_OK = 22,
        ROOM_LIST_ERROR = 23,
        HAPPY_ROOM_LIST_OK = 24,
        HAPPY_ROOM_LIST_ERROR = 25,

        SNG_ROOM_LIST_OK = 26,
        SNG_ROOM_LIST_ERROR = 27,
        SNG_READY = 28,
        SNG_ENROLL_OK = 29,
        SNG_ENROLL_ERROR = 30,
        SNG_UNDO_ENROLL_OK = 31,
        SNG_UNDO_ENROLL_ERROR = 32,
        SNG_BALANCE = 33,

        SEND_VERIFY_OK = 34,
        SEND_VERIFY_FAILED = 35,

        BIND_MOBILE_OK = 36,
        BIND_MOBILE_FAILED = 37,

        RANK_OK = 38,
        RANK_ERROR = 39,

        /// <summary>
        /// This pair flips that order: USE_ITEM_FAILED is 40 and USE_ITEM_OK is 41.
        /// </summary>
        USE_ITEM_FAILED = 40,
        USE_ITEM_OK = 41,

        ADD_ITEM_OK = 42,
        ADD_ITEM_FAILED = 43,

        SUB_ITEM_OK = 44,
        SUB_ITEM_FAILED = 45,

        /// <summary>
        /// The mail values do not follow declaration order: READ_MAIL is 46, DEL_MAIL 47, GET_MAIL
        /// 48.
        /// </summary>
        READ_MAIL = 46,
        GET_MAIL = 48,
        DEL_MAIL = 47,
        NEW_MAIL = 49,
        EXCHANGE_OK = 50,
        EXCHANGE_ERROR = 51,
        LOTTERY_INIT = 52,
        LOTTERY_NEXT = 53,
        LOTTERY_AWARD = 54,

        REFRESH_USER = 55,
        NOTIFY = 56,
        SET_ROBOT = 57,
        GUIDE_FINISH = 58,
        GUIDE_FINISH2 =59
}

    /// <summary>
    /// Only ENTER has an explicit value, so each later member is one more than the one before it;
    /// inserting or moving a member renumbers everything after it, which currently ends with
    /// SET_GUIDE2 at 23.
    /// </summary>
    public enum SystemProtocols
    {
        ENTER = 0,
        LEAVE,
        INFO,
        PROFILE,
        CHANGE_AVATAR,
        CHANGE_NICK,
        ENTER_ROOM,
        ROOM_LIST,

        HAPPY_ROOM_LIST,

        SNG_ROOM_LIST,
        SNG_ENROLL,
        SNG_UNDO_ENROLL,

        SEND_VERIFY_MSG,
        BIND_MOBILE,

        RANK,

        USEITEM,
        MAIL,
        EXCHANGE,
        CHECKIN,
        LOTTERY,
        SALVAGE,
        /// <summary>
        /// This SET_ROBOT is 21, while SystemCodes.SET_ROBOT is 57, so the two enums' numbers do
        /// not line up.
        /// </summary>
        SET_ROBOT,

        SET_GUIDE,
        SET_GUIDE2
    }

}
