/*
 * A unit placed in a team zone. It remembers its shop entry and zone, and clicking it removes the
 * unit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UnitToken : MonoBehaviour, IPointerDownHandler
{

    public int unitID;
    ShopUnit parentStore;

    TeamZone curZone;

    public ShopUnit getStore() {
        return parentStore;
    }

    public void setStore(ShopUnit newStore) {
        parentStore = newStore;
    }

    public TeamZone getZone()
    {
        return curZone;
    }

    public void setZone(TeamZone newZone)
    {
        curZone = newZone;
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        // Relies on setStore and setZone, which ShopUnit calls on a successful drop. The click
        // returns one unit to stock, lowers the zone count, then destroys the token.
        parentStore.setQuantity(parentStore.getQuantity()+ 1);
        curZone.subUnit();
        Destroy(gameObject);
    }
}
