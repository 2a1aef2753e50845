/*
 * Holds a company resource category model on its game object behind a property with no extra
 * logic.
 */
using com.sytelor;
using UnityEngine;

public class RecoderComponyResourcesSeries : MonoBehaviour
{
    CompanyResourceCategoryItemModel _companyResourceSeries;

    public CompanyResourceCategoryItemModel CompanyResourceSeries
    {
        get { return _companyResourceSeries; }
        set {
            _companyResourceSeries = value;
        }
    }
}
