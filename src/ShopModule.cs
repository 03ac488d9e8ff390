/*
 * Shop stand offering one random product. Start draws the product and sets its icon and price.
 * OnTriggerStay opens interaction only while the player is inside the sphere and looking at the
 * stand, and Player_Move.ShopAround keeps one stand active at a time. Buy, called with that
 * player, checks money, grants life, armor or a passive, posts notifications and turns the stand
 * EMPTY, after which the triggers ignore the player.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[RequireComponent(typeof(SphereCollider))]
public class ShopModule : MonoBehaviour
{
    [SerializeField] private Product_Type productType;
    /// <summary>
    /// Values start at 1 and double as the price and as the texList index plus one, so texList
    /// needs at least 8 textures in this order.
    /// </summary>
    [Serializable] public enum Product_Type
    {
        LIFE_25 = 1,
        ARMOR_25 = 2,
        LIFE_50 = 3,
        ARMOR_50 = 4,
        LIFE_100 = 5,
        ARMOR_100 = 6,
        PASSIVE = 7,
        EMPTY = 8
    }

    [SerializeField] private List<Texture> texList = new List<Texture>();
    PassifContainer passive;

    private SphereCollider coll;
    private MeshRenderer logo;
    private TextMesh priceText;
    int price;

    // Use this for initialization
    void Start()
    {
        coll = GetComponent<SphereCollider>();
        logo = transform.GetChild(0).GetComponent<MeshRenderer>();
        priceText = transform.GetChild(4).GetComponent<TextMesh>();

        while (true)
        {
            var productTypes = Enum.GetValues(typeof(Product_Type));
            var rnd = new System.Random();
            // Next(Length - 1) returns 0 to 6, so every value except EMPTY, the last one, can be
            // drawn.
            productType = (Product_Type)productTypes.GetValue(rnd.Next(productTypes.Length - 1));

            if (productType == Product_Type.PASSIVE)
            {
                passive = PassifLibraryRuntime.GetRandomTechnologic();
            }

            // Draws again only when PASSIVE is drawn and the library returns no entry.
            if (productType != Product_Type.PASSIVE || passive != null)
            {
                break;
            }
        }

        logo.material.SetTexture("_MainTex", texList[(int)productType-1]);
        logo.material.SetTexture("_EmissionMap", texList[(int)productType-1]);

        // Example: ARMOR_50 costs 4 and LIFE_25 costs 1.
        price = (int)productType;
        priceText.text = "Price: " + price;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player" && productType != Product_Type.EMPTY)
        {
            Player_Move player = other.GetComponent<Player_Move>();
            if (player != null)
            {
                // The aim point is one unit below the stand's origin.
                Vector3 dist = new Vector3(transform.position.x, transform.position.y - 1, transform.position.z) - player.transform.position;
                float angle = Vector3.Angle(dist, Camera.main.transform.forward);


                // The allowed angle widens as the player gets closer: limit = maxTakingAngle_Shop
                // * (2 - distance / maxTakingDist_Shop). Example: an angle of 30 with a distance
                // limit of 2 gives 60 at the stand, 45 at distance 1, 30 at 2 and 0 at 4.
                if (angle < player.maxTakingAngle_Shop * (2f - dist.magnitude / player.maxTakingDist_Shop) && angle > -(player.maxTakingAngle_Shop * (2f - dist.magnitude / player.maxTakingDist_Shop)))
                {
                    if (player.ShopAround == null || player.ShopAround == this)
                    {
                        // The enter notification is posted only on the first frame this stand is
                        // picked, not on every stay.
                        if (player.ShopAround == null)
                        {
                            NotificationCenter.Instance.PostNotification(this, "OnInteractionEnter", price);
                        }
                        player.CanBuy(this);
                        return;
                    }
                }

                // Looking away while this stand is current closes it with an exit notification;
                // another stand the player is using is left alone.
                if (player.ShopAround == this)
                {
                    NotificationCenter.Instance.PostNotification(this, "OnInteractionExit");
                    player.QuitShop(this);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player" && productType != Product_Type.EMPTY)
        {
            Player_Move player = other.GetComponent<Player_Move>();
            if (player != null && player.ShopAround == this)
            {
                // Leaving the sphere releases the stand without posting OnInteractionExit.
                player.QuitShop(this);
            }
        }
    }

    public void Buy(Player_Move player)
    {
        PlayerPickUps playerPickUps = player.GetComponent<PlayerPickUps>();
        // The same "Not enough money" message is shown when the player has no PlayerPickUps or the
        // stand is already empty.
        if (playerPickUps != null && playerPickUps.HasEnoughMoney(price) && productType != Product_Type.EMPTY)
        {
            int value = 0;
            int type = 0;
            // type 0 means life, 1 armor and 2 passive; EMPTY cannot reach this switch.
            switch (productType)
            {
                case Product_Type.LIFE_25:
                    {
                        value = 25;
                        type = 0;
                        break;
                    }
                case Product_Type.ARMOR_25:
                    {
                        value = 25;
                        type = 1;
                        break;
                    }
                case Product_Type.LIFE_50:
                    {
                        value = 50;
                        type = 0;
                        break;
                    }
                case Product_Type.ARMOR_50:
                    {
                        value = 50;
                        type = 1;
                        break;
                    }
                case Product_Type.LIFE_100:
                    {
                        value = 100;
                        type = 0;
                        break;
                    }
                case Product_Type.ARMOR_100:
                    {
                        value = 100;
                        type = 1;
                        break;
                    }
                case Product_Type.PASSIVE:
                    {
                        value = 0;
                        type = 2;
                        break;
                    }
            }
            if (type == 0)
            {
                player.Gain_Life_Instant(value);
                NotificationCenter.Instance.PostNotification(this, "OnGameEvent", new object[] { "You've bought " + value + " health points", null });
                // Life and armor purchases report the ENEMY_KILL score event; the passive reports
                // GET_PASSIF.
                NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.ENEMY_KILL);
            }
            else if (type == 1)
            {
                player.Gain_Armor_Instant(value);
                NotificationCenter.Instance.PostNotification(this, "OnGameEvent", new object[] { "You've bought " + value + " shield points", null });
                NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.ENEMY_KILL);
            }
            else if (type == 2)
            {
                passive.GivePassif(player);
                NotificationCenter.Instance.PostNotification(this, "OnGameEvent", new object[] { "\"" + passive.name + "\" obtained", passive.description });
                NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.GET_PASSIF);
            }

            // Money is taken only after the product has been given.
            playerPickUps.Buy(price);

            productType = Product_Type.EMPTY;

            // EMPTY is 8, so its texture is texList[7].
            logo.material.SetTexture("_MainTex", texList[(int)productType - 1]);
            logo.material.SetTexture("_EmissionMap", texList[(int)productType - 1]);
            priceText.text = "Empty";
        }

        else
        {
            NotificationCenter.Instance.PostNotification(this, "OnGameEvent", new object[] { "Not enough money", null });
        }
    }
}
