// Index dans TextBubble.bodyImages / tailImages, et N du tag ink "bubblemood_N"
public enum BubbleMood
{
    NONE = 0,
    ANGER = 1,
    WHISPER = 2,
    VIDEOGAME = 3
}
