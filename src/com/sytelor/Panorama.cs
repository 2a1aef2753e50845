using System;
using System.Collections.Generic;
using Device;
using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace com.sytelor
{
    public class PanoramaResponseModel : ResponseModel
    {
        public List<PanoramaItemModel> list;
    }

    /// <summary>
    /// One of the account's panoramas; url is its address.
    /// </summary>
    public class PanoramaItemModel
    {
        public int id;
        public string title;
        public int space_id;
        public int style_id;
        public string url;
        public string thumbnail;

        /// <summary>
        /// The panorama itself, once Open has loaded it.
        /// </summary>
        public Texture2D Image { get; private set; }

        /// <summary>
        /// A QR code of the panorama's address.
        /// </summary>
        public void GetQRCode(Action<Texture2D> cb)
        {
            BitMatrix code = new QRCodeWriter().encode(url, BarcodeFormat.QR_CODE, 256, 256);
            Texture2D image = new Texture2D(code.Width, code.Height);
            for (int y = 0; y < code.Height; y++)
                for (int x = 0; x < code.Width; x++)
                    // Texture rows run from the bottom up.
                    image.SetPixel(x, code.Height - 1 - y, code[x, y] ? Color.black : Color.white);
            image.Apply();
            cb(image);
        }

        /// <summary>
        /// Loads the panorama; progress 1 once it is there, 0 on failure.
        /// </summary>
        public void Open(Action<float> onProgress)
        {
            ModelInfo.GetTexture(url, image =>
            {
                Image = image;
                onProgress(image == null ? 0 : 1);
            });
        }

        public void ShareToWeChat()
        {
            Sharing.Share("WeChat", url);
        }

        public void ShareToWeChatMoment()
        {
            Sharing.Share("WeChatMoment", url);
        }

        public void ShareToQQ()
        {
            Sharing.Share("QQ", url);
        }

        public void ShareToAlbum(Texture2D qrCode)
        {
            Album.Save(qrCode, "panorama" + id);
        }
    }

    public class PanoramaAllowResponseModel : ResponseModel
    {
        public bool allow;
    }

    public class PanoramaCreateResponseModel : ResponseModel
    {
        public PanoramaItemModel item;
    }
}
