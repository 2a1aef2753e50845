using System.Collections.Generic;

namespace com.sytelor
{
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
    }
}
