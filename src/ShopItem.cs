using UnityEngine;

/// <summary>
/// Something the shop sells: drones, pilots, levels and boosts. Prices are in coins or gems;
/// ownership comes from the back-end inventory unless the item is owned by default.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public string itemID;
    public string displayName;
    public int IndexID;
    public bool ownByDefault;
    public int buyCostInCoins;
    public int buyCostInGems;

    public virtual bool IsOwned
    {
        get { return ownByDefault || DBMgr.Instance.OwnedItemCount(itemID) > 0; }
    }

    private int Price(DBMgr.CURRENCY curr)
    {
        return curr == DBMgr.CURRENCY.GEM ? buyCostInGems : buyCostInCoins;
    }

    public bool CanAfford(DBMgr.CURRENCY curr)
    {
        return DBMgr.GetCurrency(curr) >= Price(curr);
    }

    public virtual bool TryPurchase(DBMgr.CURRENCY curr)
    {
        return false;
    }

    public virtual void OnActivated()
    {
    }

    // Called on every item at boot: an owned item takes effect.
    public void OnGameStarted()
    {
        if (IsOwned)
            Apply();
    }

    public virtual void Apply()
    {
    }
}
