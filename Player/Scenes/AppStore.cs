/*
 * Builds the store scene: ten StoreItemObj rows under a "StoreItems" object, each made and set up
 * by Row, then the fixed labels from AppStoreComponents. Row relies on Add having already filled
 * each row's null inspector fields with child objects named after those fields. It can then move
 * the price pieces under ItemPriceFrame and hide the description objects. The labels are added
 * only after all rows exist.
 */
using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The store. Its own script is not in the source: the scene holds one StoreItemObj row for each item type, set as
    /// the inspector would set it; buying (the missing script's job) is absent.
    /// </summary>
    [Scene("AppStore")]
    static void AppStore()
    {
        var list = Obj("StoreItems");
        // Each call passes ID, item type, payment type, price and amount; for example, row 2 costs
        // 100 Gem and gives 1000.
        Row(list, 0, StoreItemObj.ItemtType.ReStore, StoreItemObj.PaymentType.Link, 0, 0);
        Row(list, 1, StoreItemObj.ItemtType.AddGem, StoreItemObj.PaymentType.Link, 0, 500);
        Row(list, 2, StoreItemObj.ItemtType.AddCrystal, StoreItemObj.PaymentType.Gem, 100, 1000);
        Row(list, 3, StoreItemObj.ItemtType.AddSlot_N, StoreItemObj.PaymentType.Crystal, 0, 1);
        Row(list, 4, StoreItemObj.ItemtType.AddSlot_G, StoreItemObj.PaymentType.Gem, 200, 1);
        Row(list, 5, StoreItemObj.ItemtType.Unlock, StoreItemObj.PaymentType.Link, 0, 1);
        Row(list, 6, StoreItemObj.ItemtType.AddSpeedMaxLv, StoreItemObj.PaymentType.Crystal, 0, 1);
        Row(list, 7, StoreItemObj.ItemtType.UnlockSE, StoreItemObj.PaymentType.Gem, 50, 3);
        Row(list, 8, StoreItemObj.ItemtType.AddLife, StoreItemObj.PaymentType.Crystal, 0, 1);
        Row(list, 9, StoreItemObj.ItemtType.AddLifeG, StoreItemObj.PaymentType.Gem, 0, 1);
        AppStoreComponents();
    }

    static void Row(GameObject list, int id, StoreItemObj.ItemtType type, StoreItemObj.PaymentType payment, int price, int value)
    {
        // Add creates the row under the list and fills its null inspector fields, so
        // ItemPriceFrame, ItemPrice and the description objects exist before the lines below use
        // them.
        var row = Add<StoreItemObj>("Item" + id + "_" + type, list.transform);
        row.ID = id;
        row.MyItemtType = type;
        row.MyPaymentType = payment;
        row.priceValue = price;
        row.GetValue = value;
        // Replaces the field with nine elements named StoreItemTexture0 to StoreItemTexture8, each
        // made as a single field would be.
        Array(row, "StoreItemTexture", 9);
        row.UI_ItemIcon.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        Group("PriceGem", row.ItemPriceFrame.transform, row.ItemPrice_Gem);
        Group("PriceCrystal", row.ItemPriceFrame.transform, row.ItemPrice_Crystal);
        // The false argument keeps ItemPrice's local position, so it sits inside the frame as it
        // sat inside the row.
        row.ItemPrice.transform.SetParent(row.ItemPriceFrame.transform, false);
        // Every description object starts hidden.
        foreach (var shown in new[] { row.ItemDescription_Number.gameObject, row.ItemDescription_Gem, row.ItemDescription_Crystal,
                     row.ItemDescription_Slot_G, row.ItemDescription_Slot_N, row.ItemDescription_Life })
            shown.SetActive(false);
    }
}
