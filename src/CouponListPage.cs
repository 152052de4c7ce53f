using SimpleJSON;
using UnityEngine;

/// <summary>
/// The coupon list: one CouponCodeCell a coupon ({"code":…,"detail":…}) in container.
/// </summary>
public class CouponListPage : MonoBehaviour
{
    public Transform container;
    public GameObject cell;

    /// <summary>
    /// Replaces the earlier rows; a null list leaves none.
    /// </summary>
    public void ShowRecords(JSONNode coupons)
    {
        foreach (Transform child in container)
        {
            Destroy(child.gameObject);
        }
        if (coupons == null)
        {
            return;
        }
        for (int i = 0; i < coupons.Count; i++)
        {
            GameObject row = Instantiate(cell);
            row.transform.SetParent(container);
            row.transform.localScale = new Vector3(1, 1, 1);
            row.transform.localPosition = new Vector3(0, 0, 0);
            row.GetComponent<CouponCodeCell>().setCell(coupons[i]["code"], coupons[i]["detail"]);
        }
    }
}
