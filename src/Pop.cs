/*
 * Base behaviour for breakable eggs that spawn either a Cancer2 monster or a life or armor
 * consumable at their own position. Subclasses override Activate to choose what to spawn, then
 * call the base version to play a random destruction sound and set isActivated so later calls can
 * return early.
 */
using UnityEngine;
using Obtavik;


public class Pop : MonoBehaviour
{
    public GameObject cancerPrefab;
    [HideInInspector]
    public GameObject life;
    [HideInInspector]
    public GameObject armor;

    public float              nonePopChances;
    public float              lifePopChance;
    public float              armorPopChances;

    protected bool isActivated = false;

    public virtual void Activate()
    {
        PlaySFXDestroyEgg();
        isActivated = true;
    }

    void PlaySFXDestroyEgg()
    {
        // The int overload excludes its upper bound, so this picks eggdestroyed1, eggdestroyed2 or
        // eggdestroyed3.
        int value = Random.Range(1, 4);
        string sfxName = "eggdestroyed" + value;
        GameManager.gm.PlayFeedback(sfxName);
    }

    /// <summary>
    /// Without a room argument, the nearest RoomManager in the egg's parents is used.
    /// </summary>
    public Cancer2 PopCancer(RoomManager room = null)
    {
        if(room == null)
        {
            room = GetComponentInParent<RoomManager>();
        }

        MonsterRoomManager levelMonsterManager = GameManager.gm.GetCurrentMonsterManager();

        // The cancer is created unparented and then moved under the current monster manager's
        // transform, so it outlives the egg that is destroyed right after.
        GameObject gO = Instantiate(cancerPrefab, transform.position, transform.rotation, null);
        Cancer2 cancer = gO.GetComponent<Cancer2>();

        cancer.transform.SetParent(levelMonsterManager.transform);
        cancer.Awake();
        cancer.room = room;
        // The object is switched off while the player references are set and then switched back
        // on, and Awake is called directly both before and after Active, all before the speed
        // passive is applied.
        cancer.gameObject.SetActive(false);

        GameObject player = GameManager.gm.GetPlayer();
        cancer.playerTr = player.transform;
        cancer.playerRb = player.GetComponent<Rigidbody>();

        cancer.gameObject.SetActive(true);
        cancer.levelDesignData.startState = StartState.AUTO;
        cancer.Active();
        cancer.Awake();
        MonsterManager monsterManager = GameManager.gm.GetComponent<MonsterManager>();
        monsterManager.SetMonsterPassif(cancer, MPassifType.SPEED);

        return cancer;
    }

    public void PopRandomConsumable()
    {
        // Both arguments are int, so this draws an integer from 0 to 99. Example: lifePopChance 30
        // and armorPopChances 20 give life on 0–29, armor on 30–49 and nothing on 50–99.
        float chances = Random.Range(0, 100);
        float tmpsChances = lifePopChance;

        if (chances < tmpsChances)
        {
            PopConsumable(LootType.LIFE);
            return;
        }
        tmpsChances += armorPopChances;
        if (chances < tmpsChances)
        {
            PopConsumable(LootType.ARMOR);
            return;
        }

    }


    /// <summary>
    /// A life or armor drop spawns only if its prefab field has been filled, with the egg's yaw and
    /// no tilt; any other type is just logged.
    /// </summary>
    public void PopConsumable(LootType type)
    {
        GameObject gO = null;
        switch (type) {
            case LootType.LIFE:
            if (life != null)
            {
                gO = Instantiate(life, transform.position, Quaternion.Euler(0, transform.eulerAngles.y, 0));
            }
            break;
            case LootType.ARMOR:
            if (armor != null)
            {
                gO = Instantiate(armor, transform.position, Quaternion.Euler(0, transform.eulerAngles.y, 0));
            }
            break;
            default:
            Debug.Log(type.ToString()+ "is not a consummable");
            break;
        }
        if (gO != null)
        {
            Collider coll = gO.GetComponent<Collider>();
        }
    }

}
