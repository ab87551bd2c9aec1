/*
 * Checks the grid spawner: Grid builds a spawner of 3 columns and 2 rows from the pooled "_Tile"
 * prefab with set offsets, one frame lays the copies out, and the tests read them back by column
 * and row.
 */
using System.Linq;
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using Xunit;

public class AdvancedObjectSpawnerTests
{
    public AdvancedObjectSpawnerTests()
    {
        Engine.Reset();
        // Each test starts from a reset engine, so the tile prefab is registered anew; PoolObject
        // is the type the element lookups ask for.
        Engine.AddPrefab("_Tile", root => root.AddComponent<PoolObject>());
    }

    static AdvancedObjectSpawner Grid(bool advanced)
    {
        AdvancedObjectSpawner spawner = null;
        Engine.Build(() =>
        {
            spawner = new GameObject("grid").AddComponent<AdvancedObjectSpawner>();
            Scenes.Set(spawner, "_elementPrefab", new AssetManagerRef("_Tile"));
            Scenes.Set(spawner, "_useAdvancedDeforms", advanced);
            var settings = spawner.BasicSettings;
            settings.ColumnCount = 3;
            settings.RowCount = 2;
            settings.ColumnOffset = new Vector3(2, 0, 0);
            settings.RowOffset = new Vector3(0, 5, 0);
            settings.ElementScale = Vector3.one;
        });
        return spawner;
    }

    [Fact]
    public void LaysOutColumnsAndRowsOfCopiesAndDespawnsThem()
    {
        var spawner = Grid(false);
        Engine.Frame();

        var grid = spawner.GetElementsAsGrid<PoolObject>();
        Assert.Equal(6, spawner.GetElementsAsArray<PoolObject>().Count);
        Assert.Equal(3, grid.Count);
        // grid[column][row]: column 2 times (2,0,0) plus row 1 times (0,5,0) gives (4,5,0).
        Assert.Equal(new Vector3(4, 5, 0), grid[2][1].transform.localPosition);
        Assert.Equal(new Vector3(2, 0, 0), grid[1][0].transform.localPosition);
        Assert.Same(spawner.transform, grid[0][0].transform.parent);

        spawner.DespawnAll();
        Assert.All(grid.SelectMany(column => column), tile => Assert.False(tile.gameObject.activeSelf));
        Assert.Equal(0, spawner.transform.childCount);
    }

    [Fact]
    public void TheAdvancedLayoutTurnsTheGridByItsAngle()
    {
        var spawner = Grid(true);
        spawner.AdvancedDeforms.ArrayAngle = 90;
        spawner.BasicSettings.RowOffset = new Vector3(0, 3, 0);
        Engine.Frame();

        var grid = spawner.GetElementsAsGrid<PoolObject>();
        var position = grid[2][1].transform.localPosition;
        // With the row offset set to (0,3,0) before the first frame, column 2, row 1 would sit at
        // (4,3,0); turned by 90 degrees it is at (-3,4).
        Assert.Equal(-3, position.x, 3);
        Assert.Equal(4, position.y, 3);
    }
}
