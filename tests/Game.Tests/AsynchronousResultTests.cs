/*
 * Checks asynchronous results and the coroutines built on them: a coroutine can yield a result and
 * read its typed values once it completes, a result completes only once and refuses values of the
 * wrong type, and a routine wrapped by AsyncCoroutine.Create ends as a success or fails when its
 * timeout passes, also while still on its first wait.
 */
using System;
using System.Collections;
using DALVERO.Core;
using UnityEngine;
using Xunit;

public class AsynchronousResultTests
{
    public AsynchronousResultTests()
    {
        Engine.Reset();
    }

    class Waiter : MonoBehaviour
    {
        public string seen = "";

        public IEnumerator WaitFor(AsynchronousResult<int, string> result)
        {
            yield return result;
            seen = result.IsSuccess ? result.Value1 + " " + result.Value2 : "failed";
        }
    }

    [Fact]
    public void ACoroutineWaitsForAResultAndReadsItsValues()
    {
        var waiter = new GameObject("waiter").AddComponent<Waiter>();
        var result = new AsynchronousResult<int, string>();
        waiter.StartCoroutine(waiter.WaitFor(result));
        Engine.Frame();
        // The result is not done yet, so the coroutine is still waiting after this frame.
        Assert.Equal("", waiter.seen);

        result.Succeed(3, "pages");
        Engine.Frame();

        Assert.Equal("3 pages", waiter.seen);
        // GetValue counts from 0: index 1 is the second value, "pages".
        Assert.Equal("pages", result.GetValue<string>(1));
        var five = new AsynchronousResult<int, int, int, int, string>();
        // The five values are given as one object array, in the order of the type arguments.
        Assert.True(five.Succeed(new object[] { 1, 2, 3, 4, "five" }));
        Assert.Equal("five", five.Value5);
    }

    [Fact]
    public void CompletesOnceAndRefusesValuesOfTheWrongType()
    {
        var result = new AsynchronousResult<int>();
        // A value of the wrong type is refused with false and leaves the result open.
        Assert.False(result.Succeed("not an int"));
        Assert.False(result.IsDone);

        result.Fail();
        Assert.True(result.IsDone);
        Assert.False(result.IsSuccess);
        // Once failed, a result throws on a later Succeed, and reading a value of it throws an
        // InvalidCastException.
        Assert.Throws<InvalidOperationException>(() => result.Succeed(1));
        Assert.Throws<InvalidCastException>(() => result.GetValue<int>(0));

        var plain = new AsynchronousResult();
        plain.Finish();
        // Finish completes a plain result without success: below it counts as done but not as
        // successful.
        Assert.False(plain.IsSuccess);
        Assert.True(AsynchronousResult.AreAllDone(new IAsynchronousResult[] { plain, AsynchronousResult.Success }));
        Assert.False(AsynchronousResult.AreAllSuccessful(new IAsynchronousResult[] { plain, AsynchronousResult.Success }));
    }

    static IEnumerator Forever()
    {
        while (true)
            yield return null;
    }

    static IEnumerator TwoFrames()
    {
        yield return null;
        yield return null;
    }

    [Fact]
    public void ACoroutineRunsToSuccessOrFailsAtItsTimeout()
    {
        var owner = new GameObject("owner").AddComponent<Waiter>();
        var quick = AsyncCoroutine.Create(owner, TwoFrames(), TimeSpan.FromSeconds(1), true);
        var endless = AsyncCoroutine.Create(owner, Forever(), TimeSpan.FromSeconds(1), true);

        for (var i = 0; i < 30; i++)
            Engine.Frame();
        Assert.True(quick.IsDone && quick.IsSuccess);
        // Thirty frames end the two-frame routine but stay within the endless one's one-second
        // timeout; seventy frames pass it.
        Assert.False(endless.IsDone);

        for (var i = 0; i < 40; i++)
            Engine.Frame();
        Assert.True(endless.IsDone);
        Assert.False(endless.IsSuccess);
    }

    static IEnumerator WaitsThreeSeconds()
    {
        yield return new WaitForSeconds(3);
    }

    [Fact]
    public void ARoutineStillOnItsFirstWaitPastItsTimeoutFails()
    {
        var owner = new GameObject("owner").AddComponent<Waiter>();
        var waiting = AsyncCoroutine.Create(owner, WaitsThreeSeconds(), TimeSpan.FromSeconds(0.5), true);

        // The routine asks to wait 3 seconds; its 0.5-second timeout ends it as failed first.
        for (var i = 0; i < 240; i++)
            Engine.Frame();
        Assert.True(waiting.IsDone);
        Assert.False(waiting.IsSuccess);
    }

    static IEnumerator Answers(AsynchronousResult<int> result, int value, bool waitFirst)
    {
        if (waitFirst)
            yield return null;
        result.Succeed(value);
    }

    [Fact]
    public void ARoutineThatCompletesItsOwnResultKeepsItsValue()
    {
        var owner = new GameObject("owner").AddComponent<Waiter>();
        var atOnce = new AsynchronousResult<int>();
        AsyncCoroutine.Create(owner, Answers(atOnce, 3, false), atOnce, true);
        // A routine that completes its result before its first yield has done so by the time
        // Create returns.
        Assert.Equal(3, atOnce.Value);

        var later = new AsynchronousResult<int>();
        var running = AsyncCoroutine.Create(owner, Answers(later, 5, true), later, true);
        using (var console = new ConsoleCapture())
        {
            Engine.Frame();
            // Completing its own result a frame later prints nothing to the console.
            Assert.Equal("", console.Text);
        }
        Assert.True(running.IsDone);
        Assert.Equal(5, later.Value);
    }
}
