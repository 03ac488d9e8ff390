using System.Collections.Generic;
using Assets.ItemDictionary;
using DorviLix;
using Obtavik;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// J20: the pieces offered to other code, called directly.
public class PiecesTests
{
	[Fact]
	public void MaterialFactoryCachesOneMaterialPerShaderAndDestroysThemOnDispose ()
	{
		var factory = new MaterialFactory ();
		Material bloom = factory.Get ("Hidden/Bloom");
		Assert.Same (bloom, factory.Get ("Hidden/Bloom"));
		Assert.Equal ("PostFX - Bloom", bloom.name);
		factory.Dispose ();
		Host.Step ();
		Assert.True (bloom == null);
		Assert.NotSame (bloom, factory.Get ("Hidden/Bloom"));
	}

	[Fact]
	public void MathsUtilAndLevelDirectionComputeTheirValues ()
	{
		Assert.Equal (-5, MathsUtil.rangeIntersect (0, 10, 5, 20));
		Assert.Equal (0, MathsUtil.rangeIntersect (0, 4, 5, 20));
		Assert.Equal (10f, MathsUtil.roundm (7, 5));
		Assert.Equal (7, MathsUtil.getAbsOpti (-7));
		Assert.Equal (new Vector3 (2, 0, -3), MathsUtil.gridToWorld (new Vector2 (2, 3)));
		var list = new List<int> { 1, 2, 3, 4, 5 };
		MathsUtil.Shuffle (list);
		list.Sort ();
		Assert.Equal (new[] { 1, 2, 3, 4, 5 }, list);
		Assert.Equal ("North", LevelDirection.GetDirString (LevelDirection.NORTH));
		Assert.Equal (LevelDirection.EAST, LevelDirection.InverseDir (LevelDirection.WEST));
		Assert.Equal (-1, LevelDirection.InverseDir (7));
	}

	[Fact]
	public void BallisticInterceptsAMovingTarget ()
	{
		// A target at 10 on x moving at 1/s along z, a shot of speed 2 from the origin.
		Vector3? hit = Ballistic.impactInterception (new Vector3 (10, 0, 0), new Vector3 (0, 0, 1), Vector3.zero, 2f);
		Assert.True (hit.HasValue);
		float t = hit.Value.z;
		Assert.Equal (2f * t, hit.Value.magnitude, 3);
		Assert.Null (Ballistic.impactInterception (new Vector3 (10, 0, 0), new Vector3 (5, 0, 0), Vector3.zero, 2f));
	}

	[Fact]
	public void StatsTrackerAndItemDictionaryReturnWhatTheyHold ()
	{
		StatsTracker.st.SetInt ("kills", 3);
		StatsTracker.st.SetString ("weapon", "Shotgun");
		Assert.Equal (3, StatsTracker.st.GetInt ("kills"));
		Assert.Equal ("Shotgun", StatsTracker.st.GetString ("weapon"));
		Assert.Equal (0f, StatsTracker.st.GetFloat ("missing"));
		Assert.Throws<System.InvalidCastException> (() => StatsTracker.st.GetFloat ("kills"));
		var items = new Items_GlobalDictionary ();
		Assert.Equal ("laserGun", items.getItem (1, 0b1000).name);
		Assert.Null (items.getItem (1, 0b11));
		Assert.Null (items.getItem (4, 1));
	}
}
