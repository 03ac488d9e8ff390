using UnityEngine;
/// <summary>
/// Player pick UPs.
/// </summary>
public class PlayerPickUps : MonoBehaviour
{
	int life, gold, armor;
	Player_Move pm;
	private void Update()
	{
		// The Player_Move is looked up lazily; PickUp looks it up too when it comes before the
		// first Update.
		if (pm == null)
		{
			pm = FindObjectOfType<Player_Move>();
		}
	}
	/// <summary>
	/// Handle the picking up.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="value">Value.</param>
	public bool PickUp(LootType type, uint value)
	{
		Update();
		switch (type)
		{
			case LootType.LIFE:
				if (pm.Gain_Life_Instant((int)value))
				{
					return true;
				}
				break;
			case LootType.COIN:
				bool isGain = false;
				// Tells listeners whether the sum grew, as the notification's second value.
				if (gold + value > gold)
				{
					isGain = true;
				}
				// The uint is cast to int before adding.
				gold += (int)value;
				NotificationCenter.Instance.PostNotification(this, "OnMoneyChanged", new object[] { (float)gold, isGain });
				return true;
			case LootType.ARMOR:
                if (pm.Gain_Armor_Instant((int)value))
                {
                    return true;
                }
				break;
			default:
				break;
		}
		// Returns false when life or armor could not be gained, or when the type is not handled.
		return false;
	}

	public bool HasEnoughMoney(int price)
	{
		if (gold >= price) return (true);
		return (false);
	}

	/// <summary>
	/// No balance check is done here, so callers should check HasEnoughMoney first.
	/// </summary>
	public void Buy(int price)
	{
		gold -= price;
		NotificationCenter.Instance.PostNotification(this, "OnMoneyChanged", new object[] { (float)gold, true });
	}
}
