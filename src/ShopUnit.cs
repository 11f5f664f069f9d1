/*
 * A shop entry holds a stock count of one unit type. Dragging it spawns a token that follows the
 * pointer. On release, the token is placed in the zone TeamController reports as under the
 * pointer, if that zone holds fewer than 8 units, and stock goes down by one. Otherwise the token
 * is destroyed. With zero stock, no drag event does anything.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopUnit : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{

    int quantity;

    public int minimumReputation;

    public GameObject child;

    public Text quantityText;

    GameObject newChild;

    TeamController control;


    // Start is called before the first frame update
    void Start()
    {
        control = GameObject.FindGameObjectWithTag("GameController").GetComponent<TeamController>();
        
    }

    // Update is called once per frame
    void Update()
    {
        // The count text and the grey tint for zero stock are refreshed every frame.
        quantityText.text = quantity.ToString();

        if (quantity == 0)
        {
            GetComponent<Image>().color = Color.grey;
        }
        else
        {
            GetComponent<Image>().color = Color.white;
        }
    }

    public void setQuantity(int newQuan) {
        quantity = newQuan;
    }

    public int getQuantity() {
        return quantity;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (quantity > 0) {
            newChild = Instantiate(child);
            // The token is parented two levels up, outside this shop entry, while it is dragged.
            newChild.transform.SetParent(transform.parent.parent);
            newChild.GetComponent<UnitToken>().setStore(this);
            // Turning raycasts off lets the pointer reach the TeamZone under the token, so the
            // zone's enter and exit events keep TeamController's zone current.
            newChild.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
        
        
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (quantity > 0)
        {
            newChild.transform.position = eventData.position;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (quantity > 0)
        {
            GameObject zone = control.getZone();
            // The 8-unit cap uses the zone's own counter, not its child count.
            if (zone != null && zone.GetComponent<TeamZone>().getUnitCount() < 8)
            {
                quantity--;
                newChild.transform.SetParent(zone.transform);
                newChild.GetComponent<UnitToken>().setZone(control.getZone().GetComponent<TeamZone>());
                zone.GetComponent<TeamZone>().addUnit();
                
                // Raycasts come back on so the placed token can be clicked to return it to the
                // shop.
                newChild.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                Destroy(newChild);
            }
        }
    }
}
