/*
 * Debug button acting on Global.islandData at slot index. Build raises the building level, up to
 * 5, with full HP; Repair sets HP to 0.5 or 1 depending on building status. Each raises a Build
 * event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TestButtonHandler : MonoBehaviour, IPointerClickHandler
{
    public int index;
    
    public TestButtonType type;

    public void OnPointerClick(PointerEventData eventData)
    {
        IslandData data = Global.islandData;
        if (type == TestButtonType.Build)
        {
            if (data.buildings[index] < 5)
            {
                data.buildings[index]++;
                data.buildingHps[index] = 1;
                EventCenter.Invoke("Build", Utils.Hash("index", index, "isShowStar", true, "targetLevel", Global.islandData.buildings[index]));
            }
        }
        else if (type == TestButtonType.Repair)
        {
            // A status of 0 gives 0.5 HP, and any other status gives full HP.
            data.buildingHps[index] = data.GetBuildingStatus(index) == 0 ? 0.5f : 1;
            EventCenter.Invoke("Build", Utils.Hash("index", index, "isShowStar", false));
        }
    }
}
