using UnityEngine;

/// <summary>
/// On the root of the certificate view; the view registers it as the last category view when it
/// starts.
/// </summary>
public class Control_Cate : MonoBehaviour
{
    public static Control_Cate LastView { get; set; }
}
