/*
 * Puts a given texture on its UITexture and sizes it to the given width and height.
 */
using UnityEngine;

public class ProductModelData : MonoBehaviour
{
    [SerializeField]
    UITexture _productImage;

    public void SetDragImage(Texture mainTex, int width, int height)
    {
        _productImage.mainTexture = mainTex;
        _productImage.width = width;
        _productImage.height = height;
    }

}
