/*
 * Drives the product details screen. SetProductInfo fills the name, category, size and price
 * labels, then uses callbacks to fetch the product type, a 512 image, the favourite state and the
 * case photos. The button handlers wired in Start then act on the stored product. Save and share
 * ask for confirmation through popups, and favourite talks to the server. OnDisable resets the
 * image panel and clears the product, so image and favourite results that arrive later for that
 * product are dropped. Case photos appear as up to five thumbnails, and tapping one opens a
 * horizontally scrolled strip of larger copies.
 */
using com.sytelor;
using System;
using System.Collections.Generic;
using UnityEngine;
using ZXing;

public class ProductDetailsViewModel : MonoBehaviour
{
    [SerializeField]
    UITexture _productImage;
    [SerializeField]
    UILabel _productName;
    [SerializeField]
    UILabel _productSeries;
    [SerializeField]
    UILabel _productSize;
    [SerializeField]
    UILabel _productUse;
    [SerializeField]
    UILabel _productPrice;
    [SerializeField]
    GameObject _saveToAlbum;
    [SerializeField]
    GameObject _shareToWeChat;
    [SerializeField]
    GameObject _shareToQQ;
    [SerializeField]
    GameObject _favorite;
    [SerializeField]
    GameObject _gotoPaveView;
    [SerializeField]
    GameObject _intoShop;
    [SerializeField]
    GameObject _mBack;
    /// <summary>
    /// Fetched from the full-screen view the first time _OpenBigImage runs, and reused afterwards.
    /// </summary>
    FullScreenBigImageView _fullScreenImage;

    /// <summary>
    /// Product shown now. It is null before the first SetProductInfo and after OnDisable, and load
    /// callbacks compare it by reference to drop results meant for an earlier product.
    /// </summary>
    GoodsCommonItemModel _productModel;
    /// <summary>
    /// Stored by SetProductInfo and invoked by the back button just before the view is deleted.
    /// </summary>
    Action BackEvent;
    
    
    UISprite _mFavoriteIcon;
    /// <summary>
    /// Looked up on the favourite button on first read and cached; a null lookup result is retried
    /// on the next read.
    /// </summary>
    UISprite _FavoriteIcon
    {
        get
        {
            if (_mFavoriteIcon == null)
            {
                _mFavoriteIcon = _favorite.GetComponent<UISprite>();
            }
            return _mFavoriteIcon;
        }
    }
    UILabel _mFavoriteLabel;
    UILabel _FavoriteLabel
    {
        get
        {
            if (_mFavoriteLabel == null)
            {
                _mFavoriteLabel = _favorite.GetComponentInChildren<UILabel>();
            }
            return _mFavoriteLabel;
        }
    }
    SpringPanel _mSpringPanel;
    /// <summary>
    /// show big image spring panel
    /// </summary>
    SpringPanel _SpringPanel
    {
        get
        {
            if (_mSpringPanel == null)
            {
                _mSpringPanel = _productImage.transform.parent.GetComponent<SpringPanel>();
            }
            return _mSpringPanel;
        }

    }
    UIPanel _mPanel;
    UIPanel _Panel
    {
        get
        {
            if (_mPanel == null)
            {
                _mPanel = _productImage.transform.parent.GetComponent<UIPanel>();
            }
            return _mPanel;
        }

    }



    /// <summary>
    /// Awake sets it and any instance's OnDestroy clears it, so it holds the most recently woken
    /// instance until one is destroyed.
    /// </summary>
    public static ProductDetailsViewModel Instance;
    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }



    /// <summary>
    /// Favourite state as last known here, set by the IsInFavorite result and flipped by
    /// _OnFavorit.
    /// </summary>
    bool _isAdd;

    void Start()
    {
        // Calls the stored back callback first and then deletes the view, so it relies on
        // SetProductInfo having stored a callback.
        UIEventListener.Get(_mBack).onClick += delegate (GameObject g)
          {
              BackEvent();
              ViewManager.DeleView(ViewName.ProductDetails);
          };
        UIEventListener.Get(_favorite).onClick += _OnFavorit;
        UIEventListener.Get(_gotoPaveView).onClick += _GotoSceneListView;
        UIEventListener.Get(_intoShop).onClick += _IntoOnLineShop;
        UIEventListener.Get(_productImage.gameObject).onClick += delegate (GameObject g)
          {
              _OpenBigImage(_productImage.mainTexture);
          };

        // In the Windows player the WeChat and QQ buttons are hidden and get no handlers, while
        // saving to the album stays available everywhere.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            _shareToQQ.SetActive(false);
            _shareToWeChat.SetActive(false);
        }
        else
        {
            UIEventListener.Get(_shareToWeChat).onClick += _OnClickShareToWeChat;
            UIEventListener.Get(_shareToQQ).onClick += _OnClickShareToQQ;
        }

        UIEventListener.Get(_saveToAlbum).onClick += _OnClickSaveToAlbum;
    }

    void OnDisable()
    {
        // Scrolling the big image moves its panel. Resetting the clip offset and local position
        // puts the next product's image back at the origin.
        if (_SpringPanel != null)
        {
            _Panel.clipOffset = Vector2.zero;
            _Panel.transform.localPosition = Vector3.zero;
        }
        // With the model cleared, pending image and favourite callbacks for this product fail
        // their reference check.
        _productModel = null;
        _productImage.mainTexture = Manager.DefaultImage;
        _texture = null;
    }

    /// <param name="productModel"></param>
    /// <param name="aspect"> 宽/高</param>
    /// <param name="backEvent"></param>
    public void SetProductInfo(GoodsCommonItemModel productModel, float aspect, Action backEvent)
    {
        // A null product leaves the view, its back callback and all labels as they were.
        if (productModel==null)
        {
            return;
        }
        _productModel = productModel;
        this.BackEvent = backEvent;
        _productName.text = productModel.goods_name;
        _productSeries.text = _productModel.GetCategoryName();
        _productSize.text = productModel.goods_size;
        _productPrice.text = productModel.goods_price;
        // Load results arrive through callbacks, possibly after the view was disabled or given
        // another product; the image and favourite results are then dropped.
        productModel.GetProductType((string type) =>
        {
            if (type == null)
            {
                Debug.Log("GetProductType 没有数据！");
                return;
            }
            _productUse.text = type;
        });
        // Placeholder shown at 400 by 400 until the 512 image arrives, and kept if none does.
        _productImage.mainTexture = Manager.DefaultImage;
        _productImage.width = 400;
        _productImage.height = 400;
        _productImage.mainTexture = Manager.DefaultImage;
        productModel.GetImage_512((image) =>
        {
            if (_productModel != productModel)
            {
                return;
            }
            if (image == null)
            {
                Debug.Log("没有产品大图！");
                return;
            }
            // Free lets the width and height below be set independently.
            _productImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;


            // The size cap is aimHeight: 824 on wide screens and 1024 otherwise.
            int aimWidth = 824;
            int aimHeight = 824;
            if (!ResolutionUtility.IsWideScreen)
            {
                aimHeight = 1024;
            }

            // Width is derived from the caller's aspect, not from the texture's own shape. For
            // aspect above 1 it is the image width capped at the limit; otherwise it is the capped
            // image height times aspect. Height is then width divided by aspect. Example on a wide
            // screen: aspect 0.5 with a 1000-high image gives 412 by 824, and aspect 2 with a
            // 600-wide image gives 600 by 300.
            int width = 0;
            if (aspect > 1)
            {
                if (image.width > aimHeight)
                    width = aimHeight;
                else
                    width = image.width;
            }
            else
            {
                if (image.height > aimHeight)
                {
                    width = (int)(aimHeight * aspect);
                }
                else
                {
                    width = (int)(image.height * aspect);
                }
            }

            _productImage.mainTexture = image;
            _productImage.width = width;
            _productImage.height = (int)(width / aspect);
        });

        productModel.IsInFavorite((bool isFavorite) =>
        {
            if (_productModel != productModel)
            {
                return;
            }
            // The server answer replaces the local flag and sets the star icon and label to match.
            _isAdd = isFavorite;
            if (isFavorite)
            {
                _Favorite("Icon_FullStart", "已收藏");
            }
            else
            {
                _Favorite("Icon_Start", "收藏");
            }
        });
        // Builds the case thumbnail strip from the product's case list.
        _InstEffectImage(productModel);


        
    }

    /// <summary>
    /// On yes the image is saved and the popup closed; on cancel the popup is only closed.
    /// </summary>
    void _OnClickSaveToAlbum(GameObject g)
    {
        Action action = () =>
        {

            _SaveToAlbum();
            PopupsManager.Close();
        };

        Action cancelAction = () =>
        {
            PopupsManager.Close();
        };
        PopupsManager.ShowConfirm("是否保存到本地相册", "是", "取消",action, cancelAction);
        // Runs after ShowConfirm so that the popup object already exists to be found by name.
        _SetPopupsBg();
    }

    void _OnClickShareToWeChat(GameObject g)
    {
        
        // On yes the popup closes at once while the original image URL is fetched. The share runs
        // in the URL callback through _OnShareURL, which checks the product again at that time.
        Action action = () =>
        {
            _productModel.GetOriginalImageUrl(url =>
            {
                _OnShareURL(() =>
                {
                    ShareManager.Instance.ShareUrlImageToWeChatFriend(url);
                });
            });
            PopupsManager.Close();
        };
        Action cancelAction = () =>
        {
            PopupsManager.Close();
        };
        PopupsManager.ShowConfirm("是否分享到微信", "是", "取消", action, cancelAction);
        _SetPopupsBg();
    }
    /// <summary>
    /// Same flow as the WeChat handler, ending in the QQ share call.
    /// </summary>
    void _OnClickShareToQQ(GameObject g)
    {
        Action action = () =>
        {
            _productModel.GetOriginalImageUrl(url =>
            {
                _OnShareURL(() =>
                {
                    ShareManager.Instance.ShareUrlImageToQQ(url);
                });
            });
            PopupsManager.Close();
        };
        Action cancelAction = () =>
        {
            PopupsManager.Close();
        };
        PopupsManager.ShowConfirm("是否分享到QQ", "是", "取消", action, cancelAction);
        _SetPopupsBg();
    }

    /// <summary>
    /// Finds the popup by object name and sets its background width to 180. If no active object has
    /// that name, nothing changes.
    /// </summary>
    void _SetPopupsBg()
    {
        GameObject go = GameObject.Find("ConfirmWithoutTitle");
        if (go != null)
        {
            go.GetComponent<MessageBox>()._SetBackgroundWidth = 180;
        }
    }


    /// <summary>
    /// The album entry is titled with the goods name of the product that is current when the image
    /// arrives.
    /// </summary>
    void _SaveToAlbum()
    {
        _ShareLocalImage((image) => {
            ShareManager.Instance.ShareImageToAlbum(image, _productModel.goods_name, true);
        });
    }

    void _ShareToQQ()
    {
    }

    /// <summary>
    /// Tries the original image, then the 512 image, then the thumbnail, and calls shareAction with
    /// the first one that is not null. If all three are null, a toast is shown and shareAction
    /// never runs. Each step reads _productModel when the previous load returns.
    /// </summary>
    void _ShareLocalImage(Action<Texture2D> shareAction)
    {
        if (_productModel==null)
        {
            PopupsManager.ShowToast("没有可分享的产品，请确认网络是否已连接!", 2f);
            return;
        }

        _productModel.GetOriginalImage(bigImage =>
        {
            if (bigImage == null)
            {
                _productModel.GetImage_512(image =>
                {
                    if (image == null)
                    {
                        _productModel.GetThumbnail(minImage =>
                        {
                            if (minImage == null)
                            {
                                PopupsManager.ShowToast("对不起，没有加载到图片，请检测网络，或重启试试。", 2f);
                                return;
                            }

                            shareAction(minImage);
                        });
                    }
                    else
                    {
                        shareAction(image);
                    }
                });
            }
            else
            {
                shareAction(bigImage);
            }
        });



    }

    /// <summary>
    /// Runs shareAction only while a product is set; otherwise it shows a toast.
    /// </summary>
    void _OnShareURL(Action shareAction)
    {
        if (_productModel == null)
        {
            PopupsManager.ShowToast("分享的产品数据不正确，请确认网络是否可用，或重启试试！", 2f);
            return;
        }
        shareAction();

    }


    /// <summary>
    /// fav
    /// </summary>
    /// <param name="g"></param>
    void _OnFavorit(GameObject g)
    {
        // The flag flips before the server answers and is set back on failure, so it follows the
        // icon.
        _isAdd = !_isAdd;
        if (_isAdd)
        {

            // Key true means the add succeeded, and only then does the icon become the full star.
            // Key false puts the flag back to false.
            ModelInfo.OnAddGoodsFavorite(_productModel.goods_commonid, keyVlue =>
            {
                _isAdd = keyVlue.Key;
                if (keyVlue.Key)
                {
                    _Favorite("Icon_FullStart", "已收藏");
                }
            });
        }
        else
        {
            // For removal, Key true means success, so the flag becomes false and the icon turns
            // empty. On failure the flag returns to true and the icon is left alone.
            ModelInfo.OnDelGoodsFavorite(_productModel.goods_commonid, keyValue =>
            {
                _isAdd = !keyValue.Key;
                if (keyValue.Key)
                {
                    _Favorite("Icon_Start", "收藏");
                }
            });

        }


    }

    /// <summary>
    /// Sets the sprite and label text of the favourite button together.
    /// </summary>
    void _Favorite(string spriteName, string text)
    {
        _FavoriteIcon.spriteName = spriteName;
        _FavoriteLabel.text = text;
    }


    /// <summary>
    /// goto paveview
    /// </summary>
    /// <param name="g"></param>
    void _GotoSceneListView(GameObject g)
    {

        // Hides the details view rather than deleting it, so its product and state remain when it
        // is shown again.
        ViewManager.HideView(ViewName.ProductDetails);

        ViewManager.ShowView(ViewName.SceneView, default(Vector3));
    }

    void _IntoOnLineShop(GameObject g)
    {
        // Opens the product's goods_url through Application.OpenURL.
        Application.OpenURL(_productModel.goods_url);
    }

    /// <summary>
    /// Loader handed to the full-screen view. A loaded original image exactly 8 pixels wide is
    /// replaced by the texture stored by _OpenBigImage, any other non-null image is passed on, and
    /// null produces no call at all.
    /// </summary>
    public void LoadOriginalImage1(Action<Texture2D> tex2D)
    {
        _productModel.GetOriginalImage(image =>
        {
            if (image != null && image.width == 8)
            {
                tex2D((Texture2D)_texture);
                return;
            }
            if (image != null)
            {
                tex2D(image);
            }
        });
    }

    /// <summary>
    /// Texture that was showing when the big image was opened; cleared in OnDisable.
    /// </summary>
    Texture _texture;
    /// <summary>
    /// Opens the full-screen view, keeps the tapped texture for LoadOriginalImage1, and gives the
    /// view _productImage together with that loader.
    /// </summary>
    void _OpenBigImage(Texture tex2D)
    {
        Transform mFullScreen = ViewManager.ShowView(ViewName.FullScreenBigImageView, default(Vector3));
        _texture = tex2D;
        if (_fullScreenImage == null)
        {
            _fullScreenImage = mFullScreen.GetComponent<FullScreenBigImageView>();
        }
        _fullScreenImage.SetMainTexture(_productImage, LoadOriginalImage1);
    }


    /// <summary>
    /// Case list entries of the current product. Their positions match the slot order in both the
    /// thumbnail strip and the big strip.
    /// </summary>
    List<string> effectImageData = new List<string>();
    [SerializeField]
    Transform _effectImageParent;
    /// <summary>
    ///  准备效果图
    /// </summary>
    /// <param name="productModel"></param>
    void _InstEffectImage(GoodsCommonItemModel productModel)
    {
        // Shares the product's case_list itself rather than a copy. A null or empty list hides the
        // whole strip.
        effectImageData = productModel.case_list;
        if (effectImageData == null || effectImageData.Count < 1)
        {
            _effectImageParent.gameObject.SetActive(false);
            return;
        }
        int length = effectImageData.Count;
        _listLenght = length;
        if (length < 1)
        {
            _effectImageParent.gameObject.SetActive(false);
        }
        else
        {
            _effectImageParent.gameObject.SetActive(true);
        }
        // The strip has five fixed children: entries beyond five are not shown, and slots past the
        // list length are hidden. Example: three cases show children 0 to 2 and hide 3 and 4.
        for (int i = 0; i < 5; i++)
        {
            if (i < length)
            {
                _effectImageParent.GetChild(i).gameObject.SetActive(true);
                var effectImage = _effectImageParent.GetChild(i).GetComponent<ProductEffectImage>();
                effectImage.InitEffectImage(productModel, i);
                // Assigned, not added, so a view given several products runs one handler per click.
                UIEventListener.Get(_effectImageParent.GetChild(i).gameObject).onClick = delegate (GameObject g)
                   {
                       effectImage.Select();
                       _InitBigEffectImage(effectImage._Index);
                   };
            }
            else
            {
                _effectImageParent.GetChild(i).gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Case count from the last _InstEffectImage, which decides how many big slots are shown.
    /// </summary>
    int _listLenght;
    [SerializeField]
    GameObject _bigEffectImageParent;
    [SerializeField]
    UIPanel _bigEffectImagePanel;
    [SerializeField]
    UITexture[] _bigEffectImageList;

    /// <summary>
    ///  准备效果图-大图片
    /// </summary>
    /// <param name="index"></param>
    void _InitBigEffectImage(int index)
    {
        // Case images may arrive in any order; each result fills the slot of its list index, so the
        // scroll offset below shows the tapped photo.
        _bigEffectImageParent.SetActive(true);
        // Every slot from 0 to count minus 1 is shown and loaded. Tapping any of them clears all
        // five textures and hides the overlay.
        for (int i = 0; i < 5; i++)
        {
            if (i > _listLenght - 1)
            {
                _bigEffectImageList[i].gameObject.SetActive(false);
            }
            else
            {
                _bigEffectImageList[i].gameObject.SetActive(true);
                UIEventListener.Get(_bigEffectImageList[i].gameObject).onClick = delegate (GameObject g)
                   {
                       for (int j = 0; j < 5; j++)
                       {
                           _bigEffectImageList[j].mainTexture = null;
                       }
                       _bigEffectImageParent.gameObject.SetActive(false);
                   };


                // Copy of i for the callback. A C# for variable is one variable shared by all
                // iterations, so without the copy the callback would read it after the loop had
                // ended.
                int loaded = i;
                _productModel.GetCaseImage(effectImageData[i], image =>
                {
                    _bigEffectImageList[loaded].mainTexture = image;
                    _bigEffectImageList[loaded].MakePixelPerfect();
                    // Fits the image into the panel's clip region, where z is the width and w the
                    // height. An image wider in ratio than the region is capped by width if too
                    // wide; any other image is capped by height if too tall, and the other side
                    // follows the aspect. Example: a 1000 by 600 region and a 2000 by 1000 image
                    // give 1000 by 500.
                    if (_bigEffectImageList[loaded].aspectRatio > (_bigEffectImagePanel.baseClipRegion.z / _bigEffectImagePanel.baseClipRegion.w))
                    {
                        if (_bigEffectImageList[loaded].width > _bigEffectImagePanel.baseClipRegion.z)
                        {
                            _bigEffectImageList[loaded].keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                            _bigEffectImageList[loaded].width = (int)_bigEffectImagePanel.baseClipRegion.z;
                        }


                    }
                    else
                    {
                        if (_bigEffectImageList[loaded].height > _bigEffectImagePanel.baseClipRegion.w)
                        {
                            _bigEffectImageList[loaded].keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                            _bigEffectImageList[loaded].height = (int)_bigEffectImagePanel.baseClipRegion.w;
                        }

                    }
                });
                // Scrolls to the tapped slot. With a 1000-wide region, index 2 moves the panel to
                // x -2000 and the clip offset to 2000, so the window sits over the third image.
                // The SpringPanel gets the same target and is disabled so it does not animate
                // away.
                float offect = index * _bigEffectImagePanel.baseClipRegion.z;
                _bigEffectImagePanel.transform.localPosition = new Vector3(-offect, 0f, 0f);
                _bigEffectImagePanel.clipOffset = new Vector2(offect, 0f);
                SpringPanel _mPanel = _bigEffectImagePanel.GetComponent<SpringPanel>();
                if (_mPanel != null)
                {
                    _mPanel.target = new Vector3(-offect, 0f, 0f);
                    _mPanel.enabled = false;
                }
            }
        }


    }
}
