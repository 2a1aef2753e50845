/*
 * Reply models for the company screens, filled from the server's JSON by field name. The image
 * getters pass their stored address to ModelInfo.GetTexture, which downloads it and calls back in
 * a later frame with the texture, or with null when the download or decoding fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    public class CompanyInfoResponseModel : ResponseModel
    {
        public string intro;
        public string address;
        public string mobile;
        public string qrcode_title;
        public string image;
        public string logo;
        public string qrcode;

        /// <summary>
        /// The callback gets null when the image cannot be fetched or decoded, and it only runs
        /// after this method has returned.
        /// </summary>
        public void GetImage(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(image, cb);
        }

        /// <summary>
        /// Null when there is none.
        /// </summary>
        public void GetLogo(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(logo, cb);
        }

        /// <summary>
        /// Null when there is none.
        /// </summary>
        public void GetQRCode(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(qrcode, cb);
        }
    }

    public class CompanyResourceCategoryResponseModel : ResponseModel
    {
        /// <summary>
        /// Only the top level is listed here; deeper categories hang off each item's subcategories,
        /// which can nest to any depth.
        /// </summary>
        public List<CompanyResourceCategoryItemModel> list;
    }

    public class CompanyResourceCategoryItemModel
    {
        public int id;
        public string name;
        public List<CompanyResourceCategoryItemModel> subcategories;
    }

    public class CompanyResourceResponseModel : ResponseModel
    {
        public List<CompanyResourceListModel> list;
    }

    public class CompanyResourceListModel
    {
        /// <summary>
        /// Identifies the category whose items resource_list holds.
        /// </summary>
        public int category_id;
        public List<CompanyResourceItemModel> resource_list;
    }

    /// <summary>
    /// The resources of one category.
    /// </summary>
    public class CompanyResourceDataResponseModel : ResponseModel
    {
        public List<CompanyResourceItemModel> list;
    }

    public class CompanyResourceItemModel
    {
        public int id;
        public string name;
        public string thumbnail;
        public string image;
        public string video;

        /// <summary>
        /// Each call downloads again, with no caching here, so repeated calls fetch the thumbnail
        /// each time.
        /// </summary>
        public void GetThumbnail(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(thumbnail, cb);
        }

        public void GetImage(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(image, cb);
        }

        /// <summary>
        /// Plays the video full screen.
        /// </summary>
        public void PlayVideo()
        {
            Handheld.PlayFullScreenMovie(video);
        }
    }

    public class CompanyAgencyResponseModel : ResponseModel
    {
        public List<CompanyAgencyDictItemModel> list;
    }

    /// <summary>
    /// A dealer region.
    /// </summary>
    public class CompanyAgencyDictItemModel
    {
        public string area;
        /// <summary>
        /// The dealers within the area named above.
        /// </summary>
        public List<CompanyAgencyItemModel> area_list;
    }

    public class CompanyAgencyItemModel
    {
        public string name;
        public string address;
        public string mobile;
    }
}
