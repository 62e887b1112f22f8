/// <summary>
/// How a GoMove object moves: 0 move, 1 rotate.
/// </summary>
public enum IndexType
{
    move = 0,
    rotate = 1
}
