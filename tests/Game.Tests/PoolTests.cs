/*
 * Tests the object pool. Spawning hands back a handle to a copy of a prefab. Despawning parks that
 * copy for the next spawn, and killing destroys it so a new one is made. An asset without a
 * PoolObject spawns nothing, and a copy's extents are measured by its ExtentsType. Each test
 * registers its prefabs with Engine.AddPrefab, whose builder sets up the prefab's root object.
 */
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using Xunit;

public class PoolTests
{
    public PoolTests()
    {
        // xUnit makes a new instance for each test, so the engine and its prefabs are reset before
        // every one.
        Engine.Reset();
    }

    /// <summary>
    /// Counts its own lifecycle callbacks, so the test can see how often one pooled copy is
    /// preseeded, spawned and despawned.
    /// </summary>
    class Spark : PoolObject
    {
        public int spawns, despawns, preseeds;

        public override void OnPreseed() { preseeds++; }
        public override void OnSpawn() { spawns++; }
        public override void OnDespawn() { despawns++; }
    }

    static readonly AssetManagerRef spark = new AssetManagerRef("_FX_Spark");

    static void AddSparkPrefab()
    {
        Engine.AddPrefab(spark.Name, root => root.AddComponent<Spark>());
    }

    [Fact]
    public void SpawnsDespawnsAndHandsOutThePooledCopyAgain()
    {
        AddSparkPrefab();

        var first = PoolObject.Spawn(spark, new Vector3(1, 2, 3), Quaternion.identity);
        var copy = first.GetPoolObject<Spark>();
        Assert.True(first.isValid);
        Assert.True(copy.gameObject.activeInHierarchy);
        Assert.Equal(new Vector3(1, 2, 3), copy.transform.position);

        // Despawn invalidates the handle and only deactivates the copy, which stays in the pool.
        first.Despawn();
        Assert.False(first.isValid);
        Assert.False(copy.gameObject.activeSelf);

        var second = PoolObject.Spawn(spark);
        // The second spawn gets back the very copy parked above, while the first handle no longer
        // reaches it.
        Assert.Same(copy, second.GetPoolObject<Spark>());
        Assert.Null(first.GetPoolObject<Spark>());
        // Worked counts: the copy was made once, so it is preseeded once, but it went through two
        // spawns and one despawn.
        Assert.Equal(1, copy.preseeds);
        Assert.Equal(2, copy.spawns);
        Assert.Equal(1, copy.despawns);

        second.Kill();
        // Kill takes effect only after a frame.
        Engine.Frame();
        Assert.False(second.isValid);
        // Unity's == treats a destroyed object as null, which Assert.Null would not see.
        Assert.True(copy == null);
        // With the old copy destroyed, the pool must build a fresh one.
        Assert.NotSame(copy, PoolObject.Spawn(spark).GetPoolObject<Spark>());
    }

    [Fact]
    public void AnAssetThatIsNotPooledSpawnsNothing()
    {
        // The builder adds no PoolObject, so the asset is not pooled.
        Engine.AddPrefab("_Plain", root => { });

        var nothing = PoolObject.Spawn(new AssetManagerRef("_Plain"));

        Assert.False(nothing.isValid);
        Assert.Null(nothing.gameObject);
    }

    [Fact]
    public void MeasuresTheExtentsOfARectOrACollider()
    {
        Engine.AddPrefab("_Rect", root =>
        {
            var rect = root.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(40, 20);
            root.AddComponent<PoolObject>().extentsType = PoolObject.ExtentsType.RectTransform;
        });
        Engine.AddPrefab("_Flat", root =>
        {
            root.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
            root.AddComponent<PoolObject>().extentsType = PoolObject.ExtentsType.Collider2D;
        });
        Engine.AddPrefab("_Box", root =>
        {
            root.AddComponent<BoxCollider>().size = new Vector3(2, 4, 6);
            root.AddComponent<PoolObject>().extentsType = PoolObject.ExtentsType.Collider3D;
        });

        var rectExtents = PoolObject.Stub(new AssetManagerRef("_Rect")).Extents;
        // The rect's extents are its full sizeDelta, 40 by 20, not half of it.
        Assert.Equal(40, rectExtents.width);
        Assert.Equal(20, rectExtents.height);
        Assert.Equal(4, PoolObject.Spawn(new AssetManagerRef("_Flat")).Extents.width);
        var box = PoolObject.Spawn(new AssetManagerRef("_Box"), new Vector3(10, 0, 0), Quaternion.identity);
        // Worked: a box collider of size 2, 4, 6 gives bounds extents of half that, 1, 2, 3,
        // centred on the spawn position 10, 0, 0.
        Assert.Equal(new Vector3(1, 2, 3), box.GetPoolObject<PoolObject>().Extents.Bounds.extents);
        Assert.Equal(new Vector3(10, 0, 0), box.GetPoolObject<PoolObject>().Extents.center);
    }
}
