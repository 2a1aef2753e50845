/// <summary>
/// The list a panorama filter button belongs to.
/// </summary>
public enum FullShotBtnType
{
    Space,
    Style,
}
