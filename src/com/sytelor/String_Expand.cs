namespace com.sytelor
{
    /// <summary>
    /// Product use codes (goods_common_use): 9 floor main tile, 10 its corner tile, 11 wall main tile,
    /// 12 its corner tile.
    /// </summary>
    public static class String_Expand
    {
        /// <summary>
        /// The kind of a use code: a corner tile's code becomes its main tile's, others stay.
        /// </summary>
        public static string Combine(string useCode)
        {
            return useCode == "10" || useCode == "12" ? useCode.ReduceOne() : useCode;
        }

        public static string ReduceOne(this string useCode)
        {
            return (int.Parse(useCode) - 1).ToString();
        }

        public static string AddOne(this string useCode)
        {
            return (int.Parse(useCode) + 1).ToString();
        }
    }
}
