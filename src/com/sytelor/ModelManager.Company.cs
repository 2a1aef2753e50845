using System;
using System.Collections.Generic;

namespace com.sytelor
{
    public static partial class ModelManager
    {
        /// <summary>
        /// The resources of one category, or null when the request fails.
        /// </summary>
        public static void GetCompanyResourceData(CompanyResourceCategoryItemModel category, Action<List<CompanyResourceItemModel>> callback)
        {
            ModelInfo.GetCompanyResourceData(category.id, keyValue =>
            {
                callback(keyValue.Key && keyValue.Value != null ? keyValue.Value.list : null);
            }, false);
        }
    }
}
