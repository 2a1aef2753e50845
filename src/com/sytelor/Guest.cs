using System.Collections.Generic;

namespace com.sytelor
{
    public enum SwitchType
    {
        On,
        Off
    }

    public class GuestResponseModel : ResponseModel
    {
        public List<GuestItemModel> list;
    }

    /// <summary>
    /// A customer; sex is 1 for a man and 2 for a woman, add_time is in Unix seconds, tryoutItem is null
    /// when never invited.
    /// </summary>
    public class GuestItemModel
    {
        public int guest_id;
        public string guest_name;
        public string guest_mobile;
        public int sex;
        public long add_time;
        public TryoutItemModel tryoutItem;
    }

    /// <summary>
    /// A customer's trial; status 1 is on, 0 off.
    /// </summary>
    public class TryoutItemModel
    {
        public string tryout_name;
        public int status;
    }

    public class GuestAddResponseModel : ResponseModel
    {
        public GuestItemModel item;
    }

    public class TryoutStatusSetResponseModel : ResponseModel
    {
        public TryoutItemModel tryoutItem;
    }
}
