using UnityEngine;

/// <summary>
/// The zoomed picture of BigPictureView01: each pinch step changes its width, and its height follows.
/// </summary>
public class BigPicture : MonoBehaviour
{
    [SerializeField]
    private UITexture _Texture;

    public int SetTextureSize
    {
        set { _Texture.width += value; }
    }
}
