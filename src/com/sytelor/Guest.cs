using System;
using System.Collections.Generic;
using UnityEngine;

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

        public bool IsMale()
        {
            return sex == 1;
        }

        /// <summary>
        /// The local date the customer was added, as yyyy-MM-dd.
        /// </summary>
        public string GetCreationTime()
        {
            return DateTimeOffset.FromUnixTimeSeconds(add_time).LocalDateTime.ToString("yyyy-MM-dd");
        }

        public void CallPhone()
        {
            Application.OpenURL("tel:" + guest_mobile);
        }
    }

    /// <summary>
    /// A customer's trial; status 1 is on, 0 off.
    /// </summary>
    public class TryoutItemModel
    {
        public string tryout_name;
        public int status;

        public bool IsEnabled()
        {
            return status == 1;
        }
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
