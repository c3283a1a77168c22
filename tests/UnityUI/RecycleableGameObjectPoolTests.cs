/*
 * Checks that UIPanelDataStruct.GetT clones the hidden prefab under the prefab's parent, that
 * ClearAlreadyDisplay hides each displayed row, and that the next GetT hands the same row out
 * again.
 */
using UnityEngine;
using Xunit;

public class RecycleableGameObjectPoolTests
{
    [Fact]
    public void PooledObjectsShowWhenPreparedHideWhenRecycledAndAreHandedOutAgain()
    {
        var list = new GameObject("list");
        var prefab = new GameObject("row").AddComponent<RecycleableGameObject>();
        prefab.transform.SetParent(list.transform, false);
        prefab.Recycle();
        var pool = new UIPanelDataStruct<RecycleableGameObject> { prefab = prefab };

        var row = pool.GetT();
        Assert.NotSame(prefab, row);
        Assert.Same(list.transform, row.transform.parent);
        row.Prepare();
        pool.alreadyDisplay.Add(row);
        Assert.True(row.gameObject.activeSelf);

        pool.ClearAlreadyDisplay();
        Assert.False(row.gameObject.activeSelf);
        // Only one clone exists, so getting it back shows recycled rows are reused before a new
        // clone is made.
        Assert.Same(row, pool.GetT());
        Object.DestroyImmediate(list);
    }
}
