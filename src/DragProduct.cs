/*
 * Decides whether a drag on a product item scrolls the list or carries the product onto the paving
 * area. Movement on one axis adds to the scroll distance and on the other to the distance out of
 * the list; once the item leaves the list with little scrolling, a floating image of the product
 * follows the pointer and PavingManager is told about each move. Pulling further out calls
 * PaveViewModel.OnFullScreen once, and OnDragEnd hides the image, releases the tile, and after
 * such a switch calls OnFullScreen_DragProductEnd.
 */
using UnityEngine;
using com.sytelor;

public class DragProduct : MonoBehaviour
{
    [SerializeField]
    Product _product;
    float _scrollDistance = 0;
    float _outDistanct = 0;
    bool _isOpenPavePass = false;

    bool _isDrag = false;
    bool _hasDragProduct = false;

    bool _isFullScreen = false;
    bool _isClosePavePass = false;
    private void OnDragStart()
    {
        _scrollDistance = 0;
        _outDistanct = 0;
        _isDrag = true;
    }

    private void OnDragEnd()
    {
        PaveViewModel.Instance._DragProduct.gameObject.SetActive(false);
        PaveViewModel.Instance.ProductList.ListScrollView.enabled = true;
        Singleton<PavingManager>.Instance.OnReleaseTile();

        if (_isClosePavePass)
        {
            PaveViewModel.Instance.OnFullScreen_DragProductEnd();
            if (_isOpenPavePass)
            {
                PaveViewModel.Instance.OpenPavePassMenu();
                _isOpenPavePass = false;
            }
        }
        _isClosePavePass = false;
        _hasDragProduct = false;
    }

    private void OnDrag(Vector2 v2)
    {
        // On mobile x is the outward axis and y the scroll axis; otherwise y is outward, counted
        // negative, and x scrolls. Example on mobile: a total y of 10 and total x of 50 pass both
        // 40 checks and the product is picked up.
        if (Manager.IsMobile)
        {
            _outDistanct += v2.x;
            if (_isDrag)
            {
                _scrollDistance += v2.y;
                if (Mathf.Abs(_scrollDistance) < 40 && _outDistanct > 40)
                {
                    _ShowDragProduct();
                }
            }

            // Runs at most once per pick-up because _isFullScreen is cleared; the returned flag
            // decides whether OnDragEnd reopens the pave pass menu.
            if (_isFullScreen && _outDistanct > 80)
            {
                _isFullScreen = false;
                _isClosePavePass = true;
                _isOpenPavePass = PaveViewModel.Instance.OnFullScreen();

                PaveView_Pave.Instance.ClosePaveType(); // 关闭类型列表
            }
        }
        else
        {
            _outDistanct += v2.y;
            if (_isDrag)
            {
                _scrollDistance += v2.x;
                if (Mathf.Abs(_scrollDistance) < 40 && _outDistanct <= -40)
                {
                    _ShowDragProduct();
                }
            }

            if (_isFullScreen && _outDistanct < -100)
            {
                _isFullScreen = false;
                _isClosePavePass = true;
                _isOpenPavePass = PaveViewModel.Instance.OnFullScreen();
            }
        }

        if (!_hasDragProduct)
            return;

        Singleton<PavingManager>.Instance.OnDragTile();
        // Converts the mouse position through the UI camera into world space, then into the local
        // space of the drag image's parent.
        PaveViewModel.Instance._DragProduct.transform.localPosition = PaveViewModel.Instance._DragProduct.transform.parent.InverseTransformPoint(Manager._UICamera.ScreenToWorldPoint(Input.mousePosition));

    }

    void _ShowDragProduct()
    {
        // Clearing _isDrag makes the pick-up happen once per drag, and setting _isFullScreen arms
        // the full-screen check in OnDrag.
        _isDrag = false;
        _isFullScreen = true;
        PaveViewModel.Instance._DragProduct.SetDragImage(_product.UITex.mainTexture, _product.UITex.width, _product.UITex.height);

        PaveViewModel.Instance.ProductList.ListScrollView.enabled = false;
        PaveViewModel.Instance._DragProduct.gameObject.SetActive(true);
        PaveViewModel.Instance._ClickProduct(this.gameObject);
        _hasDragProduct = true;
    }
}
