namespace com.sytelor
{
    /// <summary>
    /// Every server reply: errcode 0 is success, otherwise errmsg says why.
    /// </summary>
    public class ResponseModel
    {
        public int errcode;
        public string errmsg;
    }

    public class TokenResponseModel : ResponseModel
    {
        public string token;
        public string account;
        public bool is_tryout;

        public bool IsTryoutAccount()
        {
            return is_tryout;
        }
    }
}
