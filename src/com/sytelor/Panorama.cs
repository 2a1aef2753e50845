using System.Collections.Generic;

namespace com.sytelor
{
    public class PanoramaResponseModel : ResponseModel
    {
        public List<PanoramaItemModel> list;
    }

    public class PanoramaItemModel
    {
        public int id;
        public string title;
        public int space_id;
        public int style_id;
        public string url;
        public string thumbnail;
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
