/*
 * Debug controls that step the player's own island through island ids and building levels,
 * rebuilding the island after each click. Start binds both buttons and resets the shared
 * IslandData taken from Global.selfIsland. Each handler edits that data, assigns it back to
 * island.data and starts island.CreatIsland.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class CheckIsland : MonoBehaviour
{
    public Button islandButton;
    public Button buildingButton;
    int level;
    Island island;
    IslandData islandData;

	void Start ()
    {
        islandButton.onClick.AddListener(UpgradeIsland);
        buildingButton.onClick.AddListener(UpgradeBuilding);

        island = Global.selfIsland;
        islandData = island.data;
        islandData.islandId = 0;
        islandData.buildings = new int[5];
	}

    void UpgradeIsland()
    {
        // Wraps the id so it cycles from 1 to maxIslandId: with a max of 3, id 3 resets to 0 and
        // the increment below gives 1.
        if (islandData.islandId >= Global.userData.maxIslandId)
        {
            islandData.islandId = 0;
        }

        islandData.islandId++;
        level = 0;
        StartCoroutine(CreateIsland());
    }

    IEnumerator CreateIsland()
    {
        // The island's asset bundle has to finish loading before the island is rebuilt with the
        // new id.
        AssetBundleOperation operation = AssetBundleManager.Load("island_" + islandData.islandId);
        yield return operation;

        island.data = islandData;
        StartCoroutine(island.CreatIsland());
    }

    void UpgradeBuilding()
    {
        if (level >= 10)
        {
            level = 0;
        }

        level++;

        for (int i = 0; i < 5; i++)
        {
            // level cycles from 1 to 10, and every two levels add one building level; odd levels
            // give full HP and even ones half. Level 1 gives 1 and 1.0, level 2 gives 1 and 0.5,
            // and level 10 gives 5 and 0.5.
            islandData.buildings[i] = (level + 1) / 2;
            islandData.buildingHps[i] = (2 - (level + 1) % 2) * 0.5f;
        }
        island.data = islandData;
        StartCoroutine(island.CreatIsland());
    }
}
