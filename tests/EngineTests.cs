/*
 * Checks the engine behaviour the game depends on by driving the test engine directly, with no
 * scene loaded. Destroy is checked against Engine.Frame, Instantiate against a prefab read from
 * JSON, and coroutines, DOTween tweens and MUtilsox timers against the game time that Engine.Run
 * adds. The nested Counter component does two jobs: it hosts a coroutine, and it carries a
 * serialized Button reference that must be remapped into the clone.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The engine rules the game's jobs rest on: deferred Destroy, Instantiate, Find, coroutine and tween timing.</summary>
public class EngineTests : TestWorld
{
    class Counter : MonoBehaviour
    {
        public int ticks;
        public Button button;
        /// <summary>
        /// Adds one tick every half second for as long as the coroutine keeps running, so the tick
        /// count tells how much game time it has seen.
        /// </summary>
        public IEnumerator Tick() { while (true) { yield return new WaitForSeconds(0.5f); ticks++; } }
    }

    [Fact]
    public void Destroy_TakesEffectAtTheEndOfTheFrame()
    {
        var go = new GameObject("A");
        new GameObject("B").transform.SetParent(go.transform);
        Object.Destroy(go);
        // Unity's overloaded != makes true here mean "not yet destroyed", and the child can still
        // be reached by path until the frame ends.
        Assert.True(go != null);
        Assert.NotNull(GameObject.Find("A/B"));
        Engine.Frame();
        // After the frame, Unity's == treats the destroyed object as null, and its child was
        // destroyed along with it.
        Assert.True(go == null);
        Assert.Null(GameObject.Find("B"));
    }

    [Fact]
    public void Instantiate_ClonesTheHierarchyAndRemapsReferences()
    {
        // The Counter's button field is a path reference resolved inside the prefab, and the Btn
        // Button carries one persistent onClick entry from the data.
        var prefab = PrefabLoader.Load("{\"name\":\"P\",\"size\":[10,10],\"components\":[{\"type\":\"Counter\",\"button\":{\"ref\":\"Child/Btn\"}}]," +
            "\"children\":[{\"name\":\"Child\",\"children\":[{\"name\":\"Btn\",\"components\":[{\"type\":\"Button\",\"onClick\":[{\"target\":\"\",\"component\":\"EngineTests+Counter\",\"method\":\"Tick\"}]}]}]}]}");
        // A listener added at runtime is not persistent, so the count checked on the clone can
        // only come from the single entry in the prefab data.
        prefab.GetComponent<Counter>().button.onClick.AddListener(() => { });
        var parent = new GameObject("Parent").transform;
        var clone = Object.Instantiate(prefab, parent);
        Assert.Equal("P(Clone)", clone.name);
        Assert.Same(parent, clone.transform.parent);
        var counter = clone.GetComponent<Counter>();
        // The clone's reference must point at the clone's own Btn, not back at the prefab's.
        Assert.Same(clone.transform.Find("Child/Btn").GetComponent<Button>(), counter.button);
        Assert.Equal(1, counter.button.onClick.GetPersistentEventCount());
        // The loaded prefab is not found as a scene object, while the clone sits under Parent with
        // its whole hierarchy.
        Assert.Null(GameObject.Find("P"));
        Assert.NotNull(GameObject.Find("Parent/P(Clone)/Child/Btn"));
    }

    [Fact]
    public void CoroutinesAndTweens_RunOnGameTime()
    {
        var counter = new GameObject("C").AddComponent<Counter>();
        counter.StartCoroutine(counter.Tick());
        var t = counter.transform;
        bool done = false;
        // A linear one-second move to x = 10 should reach x = 5 at the half second.
        t.DOLocalMove(new Vector3(10, 0, 0), 1).SetEase(Ease.Linear).OnComplete(() => done = true);
        Engine.Run(0.5f);
        Assert.Equal(1, counter.ticks);
        Assert.Equal(5, t.localPosition.x, 1);
        Engine.Run(0.5f);
        Assert.Equal(2, counter.ticks);
        Assert.True(done);
        Assert.Equal(10, t.localPosition.x, 3);

        int calls = 0;
        // With a 0.5 interval, 1.51 seconds are expected to give three calls, one for each elapsed
        // half second.
        string tag = MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.5f, (c, m) => calls++, true);
        Engine.Run(1.51f);
        Assert.Equal(3, calls);
        // Killing the timer by the tag it returned stops any later calls.
        MUtilsox.Instance.KillDoBeforeTime(tag);
        Engine.Run(1);
        Assert.Equal(3, calls);
        int ticks = counter.ticks;
        // Unity stops a GameObject's coroutines when the object is deactivated, so the tick count
        // must freeze.
        counter.gameObject.SetActive(false);
        Engine.Run(1);
        Assert.Equal(ticks, counter.ticks);
    }
}
