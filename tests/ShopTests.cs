/*
 * Tests the shop room's modules by entering the room, looking at a module and pressing E, then
 * checking gold, the module's label, and the life, armor or passive bought. Private fields (the
 * product type and the gold count) are read through reflection, and a product's price is its
 * enum's integer value.
 */
using System;
using System.Linq;
using System.Reflection;
using Obtavik;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>J13: the shop modules.</summary>
public class ShopTests
{
	static ShopModule.Product_Type Product (ShopModule m)
	{
		// The product type is private; its numeric value is taken as the price below.
		return (ShopModule.Product_Type)typeof(ShopModule).GetField ("productType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (m);
	}

	static int Gold () { return (int)typeof(PlayerPickUps).GetField ("gold", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (Player.GetComponent<PlayerPickUps> ()); }

	/// <summary>The shop room, entered, and its three modules.</summary>
	static ShopModule[] Shop ()
	{
		RoomManager shop = Room ("ShopRoom");
		shop.ActiveRoom (true);
		GameManager.player.transform.position = shop.transform.position + Vector3.up;
		Host.Step (2);
		// Two frames let the room's modules activate before they are collected.
		return shop.GetComponentsInChildren<ShopModule> ();
	}

	static void Buy (ShopModule m)
	{
		// Aims at a point one unit below the module before pressing E.
		PassiveTests.Face (m.transform.position + Vector3.down, 2);
		Key (KeyCode.E);
	}

	[Fact]
	public void ShopModule_LookedAtAndE_SellsItsProduct ()
	{
		Play.ToLevel ();
		Player_Move pm = Player;
		pm.GetComponent<PlayerPickUps> ().PickUp (LootType.COIN, 30);
		int money = 30;
		foreach (ShopModule m in Shop ()) {
			ShopModule.Product_Type type = Product (m);
			int price = (int)type;
			// Every price is 1 to 7, so the 30 coins cover all three modules.
			Assert.InRange (price, 1, 7);
			PassiveTests.Face (m.transform.position + Vector3.down, 2);
			Assert.True (OnScreen ("Press [E] to Buy (" + price + ")"), type.ToString ());
			// Life 10 and armor 0 leave room for any gain to show.
			pm.life = 10;
			pm.armor = 0;
			float maxArmor = pm.CurrentStat.MaxArmor.Value, maxLife = pm.CurrentStat.MaxLife.Value;
			Buy (m);
			money -= price;
			Assert.Equal (money, Gold ());
			Assert.Equal ("Empty", m.GetComponentInChildren<TextMesh> ().text);
			if (type == ShopModule.Product_Type.PASSIVE)
				Assert.True (pm.continuEffect.Count > 0 || maxArmor != pm.CurrentStat.MaxArmor.Value || maxLife != pm.CurrentStat.MaxLife.Value
					|| PassifDelegateContainer.Instance.OnImpacte != null || PassifDelegateContainer.Instance.OnFire_Primary != null
					|| PassifDelegateContainer.Instance.OnMove != null || PassifDelegateContainer.Instance.OnLivingDeath != null, type.ToString ());
			else if (type.ToString ().StartsWith ("LIFE"))
				Assert.Equal (Math.Min (maxLife, 10 + int.Parse (type.ToString ().Substring (5))), pm.life);
			else
				Assert.Equal (Math.Min (maxArmor, int.Parse (type.ToString ().Substring (6))), pm.armor);
			// Life is restored before the next module is bought.
			pm.life = 100;
		}
		Assert.Equal (money.ToString (), GameObject.Find ("Money").GetComponentInChildren<UnityEngine.UI.Text> ().text);
		Play.NoScriptError ();
	}

	[Fact]
	public void ShopModule_WithoutEnoughMoneyOrEmptied_SellsNothing ()
	{
		Play.ToLevel ();
		Player_Move pm = Player;
		ShopModule m = Shop () [0];
		int price = (int)Product (m);
		pm.life = 10;
		pm.armor = 0;
		Buy (m);
		// Waits 150 frames before checking that the refusal message is on screen.
		Host.Step (150);
		Assert.True (OnScreen ("Not enough money"));
		Assert.Equal ("Price: " + price, m.GetComponentInChildren<TextMesh> ().text);
		Assert.Equal (10f, pm.life);
		Assert.Equal (0f, pm.armor);

		// Double the price is given, so after this buy exactly one price is left.
		pm.GetComponent<PlayerPickUps> ().PickUp (LootType.COIN, (uint)price * 2);
		Buy (m);
		Assert.Equal ("Empty", m.GetComponentInChildren<TextMesh> ().text);
		PassiveTests.Face (m.transform.position + Vector3.down, 2);
		Assert.False (OnScreen ("Press [E] to Buy"));
		Buy (m);
		// Buying from an emptied module charges nothing, so gold stays at 2p − p = p.
		Assert.Equal (price, Gold ());
		Play.NoScriptError ();
	}
}
