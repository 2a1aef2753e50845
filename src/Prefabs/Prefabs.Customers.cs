using UnityEngine;

public static partial class Prefabs
{
    /// <summary>
    /// The customer list (rows cloned from a separate row prefab into a grid inside a scroll view) and
    /// the add-customer form, whose name and phone labels belong to inputs.
    /// </summary>
    static void RegisterCustomers()
    {
        GameObject customers = View(ViewName.CustomerView, typeof(CustomerViewModel));
        Transform row = customers.transform.Find("_guestPrefab");
        row.parent = null;
        row.gameObject.AddComponent<SpringPosition>().enabled = false;
        Transform list = customers.transform.Find("_guestListParent");
        list.parent = Engine.AddChild(customers, "ScrollView", typeof(UIScrollView)).transform;
        UIGrid grid = list.gameObject.AddComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 110;

        GameObject add = View(ViewName.AddGuestView, typeof(AddGuestViewModel));
        foreach (string field in new[] { "_name", "_phoneNum" })
        {
            GameObject label = add.transform.Find(field).gameObject;
            label.AddComponent<UIInput>().label = label.GetComponent<UILabel>();
        }
        // The close button fades the form out; the fade's end closes the view.
        UIPlayTween close = add.transform.Find("_close").gameObject.AddComponent<UIPlayTween>();
        close.tweenTarget = add.transform.Find("_backgroundAlpha").gameObject;
        close.forward = false;
    }
}
