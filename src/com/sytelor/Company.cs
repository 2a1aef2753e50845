using System.Collections.Generic;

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
    }

    public class CompanyResourceCategoryResponseModel : ResponseModel
    {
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
        public List<CompanyAgencyItemModel> area_list;
    }

    public class CompanyAgencyItemModel
    {
        public string name;
        public string address;
        public string mobile;
    }
}
