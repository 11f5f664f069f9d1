/*
 * A drop zone in the team builder. It tells TeamController when the pointer enters or leaves it,
 * and keeps its own unit count for the shop's 8-unit cap. ShopUnit adds to the count on a drop and
 * UnitToken subtracts on removal.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class TeamZone : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler
{

    private TeamController control;
    public int unitCount;

    // Start is called before the first frame update
    void Start()
    {
        control = GameObject.FindGameObjectWithTag("GameController").GetComponent<TeamController>();
    }

    public int getUnitCount() {
        return unitCount;
    }

    public void addUnit() {
        unitCount ++;
    }

    public void subUnit() {
        unitCount--;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        control.setZone(gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Exit clears the zone whatever it was set to, so the current zone depends on the order of
        // enter and exit events.
        control.setZone(null);
    }
}
