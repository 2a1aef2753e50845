using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// Shares images through the device: addresses and saved files to WeChat, Moments and QQ, textures
    /// to the photo album.
    /// </summary>
    public class ShareManager : Singleton<ShareManager>
    {
        public void ShareUrlImageToWeChatFriend(string url)
        {
            Device.Sharing.Share("WeChat", url);
        }

        public void ShareUrlImageToQQ(string url)
        {
            Device.Sharing.Share("QQ", url);
        }

        public void ShareLocalImageToWeChatFriend(string path)
        {
            Device.Sharing.Share("WeChat", path);
        }

        public void ShareLocalImageToWeChatMoment(string path)
        {
            Device.Sharing.Share("WeChatMoment", path);
        }

        public void ShareLocalImageToQQ(string path)
        {
            Device.Sharing.Share("QQ", path);
        }

        /// <summary>
        /// Saves under name, or under the time when name is null; showToast tells the user it is done.
        /// </summary>
        public void ShareImageToAlbum(Texture2D image, string name, bool showToast)
        {
            Device.Album.Save(image, name ?? System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            if (showToast)
                PopupsManager.ShowToast("已保存到相册");
        }
    }
}
