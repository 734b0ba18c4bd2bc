/*
 * Loads the screen once; Awake, run during Instantiate, parents it to the canvas and subscribes to
 * friend attacks before Init announces the window. Each frame Update reads the shared dungeon data
 * and redraws the bar and damage list only when HP changed. Hide closes the window list, leaves
 * the dungeon and destroys the object, and OnDestroy unsubscribes and clears the shared instance
 * so the next Init loads anew.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dungeon screen: the boss's HP bar, the damage list and the damage of the last friend's
/// attack. It shows the joined boss while in battle, else the player's own boss.
/// </summary>
public class UIDungeonBattle : MonoBehaviour
{
    public static UIDungeonBattle mInstance;

    public bool inBattle = false;

    public DungeonHpManager hpManager;
    public Text damageList;
    public Text friendDamage;

    static GameAssetRequest request;

    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonBattle");
            yield return request;
            mInstance = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<UIDungeonBattle>();
            BackInfo info = new BackInfo(mInstance.name);
            info.close = mInstance.Hide;
            EventCenter.Invoke("WindowChange", info);
        }
    }

    void Awake()
    {
        transform.SetParent(CanvasSingleton.GetCanvas(), false);
        EventCenter.AddListener("DungeonFriendAttack", OnFriendAttack);
    }

    void Update()
    {
        DungeonDataBase d = DungeonData.dataBase;
        int total = inBattle ? d.joinTotalHp : d.totalHp;
        int remain = inBattle ? d.joinRemainHp : d.remainHp;
        // A total of 0 is skipped, which also guards the division; e.g. remain 250 of total 1000
        // gives percent 25, rounded down by integer division.
        if (total == 0 || (hpManager.totalHp == total && hpManager.remainHp == remain))
        {
            return;
        }
        hpManager.totalHp = total;
        hpManager.remainHp = remain;
        hpManager.percent = remain * 100 / total;
        hpManager.UpdateLength();

        string text = string.Empty;
        foreach (DungeonDamageInfo info in d.damageList)
        {
            text += Utils.ShortenNick(info.name) + " " + info.damage + "\n";
        }
        damageList.text = text;
    }

    void OnFriendAttack(object damage)
    {
        // Shows the latest friend hit as a negative number, e.g. 300 becomes "-300".
        friendDamage.text = "-" + damage;
    }

    public void Hide()
    {
        BackInfo info = new BackInfo(name);
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);
        DungeonSceneManager.Exit();
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("DungeonFriendAttack", OnFriendAttack);
        mInstance = null;
        request.Unload();
    }
}
