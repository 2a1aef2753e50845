/*
 * Fills the contact page from ModelInfo.GetCompanyInfo: address and phone go in one label, plus
 * the QR code title and the logo and QR code images. Each image falls back to Manager.DefaultImage
 * when none arrives.
 */
using UnityEngine;
using com.sytelor;
/// <summary>
/// 联系我们
/// </summary>
public class ContactUsViewModel : MonoBehaviour
{
    [SerializeField]
    private UILabel _Address;

    [SerializeField]
    private UITexture _QrCode;

    [SerializeField]
    private UILabel _QrCodeName;

    [SerializeField]
    private UITexture _Logo;

    void Start()
    {
        ModelInfo.GetCompanyInfo(keyValue =>
        {
            bool result = keyValue.Key;
            CompanyInfoResponseModel model = keyValue.Value;
            // Only the result flag is checked, so the model is used as delivered.
            if (!result)
            {
                Debug.LogWarning("公司信息获取失败！");
                return;
            }
            _Address.text = "地址： " + model.address + "\n电话： " + model.mobile;
            _QrCodeName.text = model.qrcode_title;
            model.GetLogo(logo =>
            {
                if (logo == null)
                {
                    _Logo.mainTexture = Manager.DefaultImage;
                }
                else
                {
                    _Logo.mainTexture = logo;
                    _Logo.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                    // Starts from the texture's native size, then caps the height at 280 and the
                    // width at 900, keeping the aspect ratio each time: a 2000×400 logo becomes
                    // 1400×280, then 900×180.
                    _Logo.MakePixelPerfect();
                    if (_Logo.height > 280)
                    {
                        _Logo.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                        _Logo.height = 280;
                    }
                    if (_Logo.width > 900)
                    {
                        _Logo.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                        _Logo.width = 900;
                    }
                }

            });
            model.GetQRCode(image =>
            {

                if (image == null)
                {
                    _QrCode.mainTexture = Manager.DefaultImage;
                    return;
                }
                _QrCode.mainTexture = image;
            });
        }, false);
    }


}
