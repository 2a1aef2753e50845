/// <summary>
/// Where a SwitchTween item sits: Center is on screen, Left slid back, Right pushed out by another item.
/// </summary>
public enum TweenPosEnum
{
    Left,
    Center,
    Right,
}
