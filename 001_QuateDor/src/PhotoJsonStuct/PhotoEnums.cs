/*
 * Two enumerations: eight text colours numbered 0 to 7, and three texture mark kinds numbered 0 to
 * 2.
 */
namespace PhotoJsonStuct
{
    public enum TextColor
    {
        Yellow = 0,
        Blue = 1,
        Pink = 2,
        Green = 3,
        Purple = 4,
        Red = 5,
        White = 6,
        Black = 7,
    }

    public enum TextureMarkType
    {
        PullDown = 0,
        Repair = 1,
        Revise = 2,
    }
}
