/*
 * A pickup on a trigger collider. When the player enters it, it asks the player's PlayerPickUps to
 * take its type and amount. Only if that call accepts does it play the matching feedback and
 * destroy itself, so refused loot stays in the scene.
 */
using UnityEngine;
using Obtavik;

[RequireComponent(typeof(Collider))]
public class Loot : MonoBehaviour {

    private PlayerPickUps player;
    [SerializeField]
    private LootType lootType;
    [SerializeField, Range(1, 100)]
    private uint value = 1;

    // Use this for initialization
    public void Init(LootType type, uint value = 1)
    {
        lootType = type;
        this.value = value;
    }

    public void Start () {
		
	}


    public void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            // The player's PlayerPickUps is looked up once, on the first contact, and cached for
            // later touches.
            if(player == null)
            {
                player = GameManager.gm.GetPlayer().GetComponent<PlayerPickUps>();
            }
            if (player.PickUp(lootType, value))
            {
                switch (lootType)
                {
                    case LootType.LIFE:
                        // Random.Range(1, 101) returns an int from 1 to 100, so values 1 to 19
                        // pass: a 19% chance of the extra voice line.
                        if (Random.Range(1, 101) < 20)
                        {
                            GameManager.gm.PlayFeedback("v_life1");
                        }
                        GameManager.gm.PlayFeedback("lootLife");
                        break;
                    case LootType.ARMOR:
                        if (Random.Range(1, 101) < 20)
                        {
                            GameManager.gm.PlayFeedback("v_shield1");
                        }
                        GameManager.gm.PlayFeedback("lootShield");
                        break;
                    case LootType.COIN:
                        GameManager.gm.PlayFeedback("lootCoin");
                        break;
                }
                Destroy(gameObject);
            }
        }
    }
}
