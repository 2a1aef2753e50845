/*
 * Shows the company introduction text and picture from ModelInfo.GetCompanyInfo inside a scrolling
 * panel with a "more" hint. The hint fades in while the scroll bar is short of the bottom and
 * fades out at the bottom. This is checked once at start and again on every clip move.
 */
using UnityEngine;
using com.sytelor;


/// <summary>
/// 企业简介 视图
/// </summary>
public class CompanyProfileViewModel : MonoBehaviour
{
    [SerializeField]
    private UILabel _ProfileContent;

    [SerializeField]
    private UITexture _CompanyPicture;

    [SerializeField]
    private UIPanel _Panel;

    [SerializeField]
    private TweenAlpha _MoreContent;

    [SerializeField]
    private UIScrollBar _ScrollBar;

    void Start()
    {
        _SetContent();
        // A bar size below 0.972 means the content is taller than the view; the size is read when
        // Start runs, not after the text arrives.
        if (_ScrollBar.barSize < 0.972f)
        {
            // The tween plays only when it rests at the opposite end, so repeated calls don't
            // restart it.
            if (_MoreContent.value == 0)
            {
                _MoreContent.Play(true);

            }
        }
        else
        {
            if (_MoreContent.value == 1)
            {
                _MoreContent.Play(false);
            }
        }
        _Panel.onClipMove = new UIPanel.OnClippingMoved(SwitchMore);
    }

    void SwitchMore(UIPanel panel)
    {
        // 0.99 rather than 1 lets a position just short of the bottom count as the end.
        if (_ScrollBar.value >= 0.99f)
        {
            if (_MoreContent.value == 1)
            {
                _MoreContent.Play(false);
            }
        }
        else
        {
            if (_MoreContent.value == 0)
            {
                _MoreContent.Play(true);
            }
        }
    }

    void _SetContent()
    {
        ModelInfo.GetCompanyInfo(keyValue =>
        {
            bool result = keyValue.Key;
            CompanyInfoResponseModel model = keyValue.Value;
            if (!result || model==null)
            {
                return;
            }
            _ProfileContent.text = model.intro;
            // After 0.2 s, the panel springs 55 units up from its current local position.
            Invoke("_InvokeRestPanel", 0.2f);
            
            model.GetImage(image =>
            {
                // Keeps the widget's designed box and fits the image into it. For a 400×300 box
                // and an 800×800 image: width 400 gives height 400, which is over 300, so the
                // image ends at 300×300.
                int w = _CompanyPicture.width;
                int h = _CompanyPicture.height;
                _CompanyPicture.mainTexture = image;
                _CompanyPicture.MakePixelPerfect();
                _CompanyPicture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                _CompanyPicture.width = w;
                if (_CompanyPicture.width > w)
                {
                    _CompanyPicture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                    _CompanyPicture.width = w;
                }

                if (_CompanyPicture.height > h)
                {
                    _CompanyPicture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                    _CompanyPicture.height = h;
                }

            });
        }, false);
    }

    private void _InvokeRestPanel()
    {
        SpringPanel spring = _Panel.GetComponent<SpringPanel>();
        if (spring == null)
        {
            spring = _Panel.gameObject.AddComponent<SpringPanel>();
        }
        spring.target = _Panel.transform.localPosition + new Vector3(0, 55, 0);
        spring.enabled = true;
    }
}
