/*
 * Checks that a coroutine queue runs its routines in order, and that clearing it or a timeout
 * finishes every routine left; a third test checks that a result container calls one of each
 * result's two callbacks. Each test logs what the routines and callbacks do into one list and
 * compares that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALVERO.Core;
using UnityEngine;
using Xunit;

public class AsyncQueueTests
{
    readonly List<string> log = new List<string>();
    readonly MonoBehaviour owner;

    public AsyncQueueTests()
    {
        Engine.Reset();
        owner = new GameObject("owner").AddComponent<Owner>();
    }

    class Owner : MonoBehaviour
    {
    }

    IEnumerator Steps(string name, int count)
    {
        for (var i = 0; i < count; i++)
        {
            log.Add(name + i);
            yield return null;
        }
    }

    IEnumerator Waits(string name, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        log.Add(name);
    }

    [Fact]
    public void RunsTheQueuedCoroutinesOneAfterAnother()
    {
        var queue = new AsyncCoroutineQueue();
        var a = AsyncCoroutine.Create(owner, Steps("a", 2));
        var b = AsyncCoroutine.Create(owner, Steps("b", 2));
        queue.Add(a);
        queue.Add(b);
        owner.StartCoroutine(queue.WaitUntilDone(null));

        Engine.Frame();
        // One frame after the start, the first routine has logged both of its steps and the second
        // has not begun.
        Assert.Equal(new[] { "a0", "a1" }, log);
        for (var i = 0; i < 5; i++)
            Engine.Frame();

        Assert.Equal(new[] { "a0", "a1", "b0", "b1" }, log);
        Assert.True(a.IsSuccess && b.IsSuccess);
    }

    [Fact]
    public void ClearingOrATimeoutFinishesWhatIsLeftAndStopsTheRunningOne()
    {
        var queue = new AsyncCoroutineQueue();
        var stepped = AsyncCoroutine.Create(owner, Steps("c", 5));
        queue.Add(stepped);
        // With these arguments the queued routine gets two steps, c0 and c1, before it is finished
        // as failed.
        queue.Clear(true, 2);
        Assert.Equal(new[] { "c0", "c1" }, log);
        Assert.True(stepped.IsDone);
        Assert.False(stepped.IsSuccess);

        log.Clear();
        var endless = AsyncCoroutine.Create(owner, Steps("e", 1000));
        var waiting = AsyncCoroutine.Create(owner, Waits("waited", 1));
        queue.Add(endless);
        queue.Add(waiting);
        // A zero timeout lets the endless routine log one step before both routines are finished;
        // the waiting one never succeeds.
        owner.StartCoroutine(queue.WaitUntilDone(TimeSpan.Zero));
        for (var i = 0; i < 10; i++)
            Engine.Frame();
        Assert.Equal(new[] { "e0" }, log);
        Assert.True(endless.IsDone && waiting.IsDone);
        Assert.False(waiting.HasStarted && waiting.IsSuccess);

        // A routine's first wait is waited for.
        var started = AsyncCoroutine.Create(owner, Waits("waited", 1), true);
        Engine.Frame();
        Assert.DoesNotContain("waited", log);
        // The one-second wait is still running after one frame and is over within these 60.
        for (var i = 0; i < 60; i++)
            Engine.Frame();
        Assert.Contains("waited", log);
        Assert.True(started.IsSuccess);
    }

    [Fact]
    public void TheContainerCallsEachResultsCallbackWhenItCompletes()
    {
        var container = new AsyncResultContainer();
        var page = new AsynchronousResult<int>();
        var named = new AsynchronousResult<string, int>();
        var lost = new AsynchronousResult<int>();
        container.Add(page, p => log.Add("page " + p), () => log.Add("page failed"));
        container.Add(named, (n, p) => log.Add(n + " " + p), () => log.Add("named failed"));
        container.Add(lost, p => log.Add("lost " + p), () => log.Add("lost failed"));

        container.Update();
        Assert.Empty(log);
        page.Succeed(3);
        named.Fail();
        container.Update();
        container.Update();
        // The named result's failure is logged before the page result's value, though page was
        // added first.
        Assert.Equal(new[] { "named failed", "page 3" }, log);

        container.Clear(true);
        lost.Succeed(1);
        container.Update();
        // After Clear(true) the remaining result gets its failure callback; its later success is
        // never reported.
        Assert.Equal(new[] { "named failed", "page 3", "lost failed" }, log);
    }
}
