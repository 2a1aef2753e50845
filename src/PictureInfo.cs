using UnityEngine;

/// <summary>
/// A picture tile of the company resource lists: the thumbnail fitted in the tile, its name and its
/// data index. One tile at a time is marked with a coloured border.
/// </summary>
public class PictureInfo : MonoBehaviour
{
    [SerializeField] private UITexture _Image;          // 缩略图
    [SerializeField] private UILabel _Name;             // 名称
    [SerializeField] private UISprite _Border;          // 边框

    [SerializeField] private float _itemWidth = 420f;
    [SerializeField] private float _itemHeight = 256f;

    private int _index;
    private bool _loading;                              // bound again, its data not yet arrived

    /// <summary>
    /// The marked tile and its data index (-1 while that is loading); items are recycled, so the
    /// mark follows the index to whichever tile of the same list shows it.
    /// </summary>
    private static PictureInfo _marked;
    private static int _markedIndex = -1;

    public UITexture UITex
    {
        get { return _Image; }
    }

    public int Index
    {
        get { return _index; }
    }

    public void LoadDefaultImage()
    {
        _loading = true;
        _SetTexture(Manager.DefaultImage);
    }

    /// <summary>
    /// With a null image only the name and index change.
    /// </summary>
    public void SetPictureInfo(Texture2D image, string name, int index)
    {
        _Name.text = name;
        _index = index;
        _loading = false;
        // A tile marked while loading takes the mark to the index it gets.
        if (_marked == this && _markedIndex < 0)
        {
            _markedIndex = index;
        }
        RollEffct();
        if (image != null)
        {
            _SetTexture(image);
        }
    }

    /// <summary>
    /// Marks this tile and unmarks the one marked before.
    /// </summary>
    public void SetBorderColor()
    {
        if (_marked != null)
        {
            _marked._Border.color = Color.clear;
        }
        _marked = this;
        _markedIndex = _loading ? -1 : _index;
        _Border.color = Manager.SelectColor;
    }

    /// <summary>
    /// 判断item是否为被选中的那一项: re-applies the mark after the tile is bound to an index.
    /// </summary>
    public void RollEffct()
    {
        bool marked = !_loading && _marked != null && _marked.transform.parent == transform.parent && _markedIndex == _index;
        _Border.color = marked ? (Color)Manager.SelectColor : Color.clear;
        if (marked)
        {
            _marked = this;
        }
    }

    // A wider picture than the tile is fitted by width, a taller one by height.
    private void _SetTexture(Texture tex)
    {
        _Image.mainTexture = tex;
        _Image.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        _Image.MakePixelPerfect();
        if (_Image.aspectRatio >= _itemWidth / _itemHeight)
        {
            _Image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            _Image.width = (int)_itemWidth;
        }
        else
        {
            _Image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            _Image.height = (int)_itemHeight;
        }
    }
}
