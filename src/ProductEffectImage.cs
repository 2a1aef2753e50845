/*
 * One case thumbnail in the product details strip. InitEffectImage binds it to a product and a
 * list index and loads the thumbnail into a _width by _height box, and Select highlights it. A
 * static field remembers the last selected thumbnail across all instances, so selecting one turns
 * the previous border back to yellow.
 */
using UnityEngine;
using com.sytelor;

public class ProductEffectImage : MonoBehaviour
{
    [SerializeField]
    private int _width = 216;
    [SerializeField]
    private int _height = 164;

    [SerializeField]
    UITexture _effectImage;
    [SerializeField]
    UISprite _border;
    GoodsCommonItemModel _productModel;
    public GoodsCommonItemModel _ProductModel
    {
        get { return _productModel; }
    }

    int _index;
    public int _Index
    {
        get
        {
            return _index;
        }
        set
        {
            _index = value;
        }
    }
    /// <summary>
    /// Drops the static reference so it never points at a destroyed thumbnail.
    /// </summary>
    void OnDestroy()
    {
        if (_lastSelect == this)
        {
            _lastSelect = null;
        }
    }


    public void InitEffectImage(GoodsCommonItemModel productModel, int index)
    {
        _productModel = productModel;
        _index = index;
        productModel.GetCaseThumbnail(productModel.case_list[index], (image) =>
        {
            // A photo of a product this thumbnail no longer shows is dropped.
            if (_productModel != productModel)
            {
                return;
            }
            _effectImage.mainTexture = image;
            _effectImage.MakePixelPerfect();
            // Example with 216 by 164 (ratio about 1.32): a 400 by 200 image (ratio 2) becomes 216
            // wide and 108 high, while a taller image is set to 164 high.
            if (_effectImage.aspectRatio > ((float)_width / (float)_height))
            {
                _effectImage.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                _effectImage.width = _width;
            }
            else
            {
                _effectImage.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                _effectImage.height = _height;
            }
        });
    }

    static ProductEffectImage _lastSelect;
    public void Select()
    {
        if (_lastSelect != null)
        {
            _lastSelect._border.color = Manager.YellowBorder;
        }
        _border.color = Manager.BlueText;
        _lastSelect = this;
    }
}
