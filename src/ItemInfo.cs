using UnityEngine;

/// <summary>
/// Base of the per-row components of WrapContent items (Picture, ProductSeries, SceneImage).
/// </summary>
public class ItemInfo : MonoBehaviour
{
}
