/*
 * Message kinds numbered 0 to 6; XianYuanUI counts None and ServerGift as gifts.
 */
namespace XiuZhen.Data
{
    public enum MessageType
    {
        None = 0,
        UniverseGift = 1,
        UniverseInviteMessage = 2,
        UniversRequestMessage = 3,
        ServerGift = 4,
        ServerMessage = 5,
        ShareLostSoulGift = 6
    }
}
