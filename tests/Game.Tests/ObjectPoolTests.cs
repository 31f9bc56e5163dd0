/*
 * Checks that the pool makes the number of copies asked for as its own children, hands out an
 * inactive copy switched on at the given position, and hands that same copy out again once it is
 * switched off, without making more.
 */
using UnityEngine;
using Xunit;

public class ObjectPoolTests
{
    [Fact]
    public void AnInactiveRegisteredInstanceIsHandedOutAgain()
    {
        EngineHost.Reset();
        ObjectPool pool = new GameObject("ObjectPool").AddComponent<ObjectPool>();
        var prefab = new GameObject("Bullet");
        prefab.SetActive(false);
        // The pool wakes on this step, so both tests register their prefab after the pool's first
        // frame.
        EngineHost.Step(0.02f);

        pool.RegisterPrefab(prefab, 2);
        EngineHost.Step(0.02f);
        Assert.Equal(2, pool.transform.childCount);

        GameObject first = ObjectPool.Instance.Instantiate(prefab, new Vector3(1f, 2f, 0f), Quaternion.identity);
        Assert.True(first.activeSelf);
        Assert.Equal(new Vector3(1f, 2f, 0f), first.transform.position);

        first.SetActive(false);
        GameObject again = ObjectPool.Instance.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Assert.Same(first, again);
        Assert.Equal(2, pool.transform.childCount);
    }

    [Fact]
    public void InstancesPreparedAfterTheFirstFrameAreFreeAtOnce()
    {
        EngineHost.Reset();
        ObjectPool pool = new GameObject("ObjectPool").AddComponent<ObjectPool>();
        var prefab = new GameObject("Smoke");
        EngineHost.Step(0.02f);

        pool.RegisterPrefab(prefab, 2);
        EngineHost.Step(0.02f);
        GameObject first = pool.Instantiate(prefab, Vector3.zero, Quaternion.identity);

        Assert.Equal(2, pool.transform.childCount);
        Assert.Same(pool.transform, first.transform.parent);
        // One of the two copies has been handed out, so the other is still inactive.
        Assert.False(pool.transform.GetChild(1).gameObject.activeSelf);
    }
}
