/// <summary>
/// Two horizontal directions, with left as positive one and right as negative one.
/// </summary>
public enum Direction2D
{
    LEFT = 1,
    RIGHT = -1
}
