using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// The kinds of paving areas in a scene file.
    /// </summary>
    public enum PavingAreaType
    {
        Floor,
        WallFront,
        WallLeft,
        WallRight
    }

    public class PavingTypeResponseModel : ResponseModel
    {
        public List<PavingTypeItemModel> list;
    }

    /// <summary>
    /// A paving layout for products of use code product_type_id, with 0 to 3 channels.
    /// </summary>
    public class PavingTypeItemModel
    {
        public string id;
        public string name;
        public string display_channel_number;
        public string product_type_id;
        public string thumbnail;

        public void GetThumbnail(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(thumbnail, cb);
        }
    }
}
