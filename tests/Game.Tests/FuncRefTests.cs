/*
 * Tests FuncRef, the wrapper a lambda converts into: typed calls, untyped calls whose arguments
 * are converted to the wrapper's types, combining with +, defaults for missing arguments and for
 * an empty wrapper, and a call on another thread that waits while a call in progress reads the
 * shared arguments.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;

public class FuncRefTests
{
    [Fact]
    public void WrapsInvokesAndCombinesCallbacks()
    {
        var calls = new List<string>();
        FuncRef<int, float, string> describe = new Func<int, float, string>((count, scale) =>
        {
            calls.Add("describe");
            return count + " x " + scale;
        });

        Assert.Equal("3 x 1.5", describe.Invoke(3, 1.5f));
        // Untyped arguments are cast to the wrapper's own types: a short to int, an int to float.
        Assert.Equal("4 x 2", describe.Invoke((short)4, 2));

        // Combining runs both functions in order and returns the last result, 2 × 3 = 6; calls
        // then holds the two earlier describes and one of each from this call.
        var both = describe + new Func<int, float, string>((count, scale) =>
        {
            calls.Add("total");
            return "total " + count * scale;
        });
        Assert.Equal("total 6", both.Invoke(2, 3f));
        Assert.Equal(new[] { "describe", "describe", "describe", "total" }, calls);
    }

    struct Meters
    {
        public float value;

        public static implicit operator float(Meters m)
        {
            return m.value;
        }
    }

    [Fact]
    public void UntypedArgumentsConvertByOperatorOrIConvertible()
    {
        FuncRef<float, float> twice = new Func<float, float>(x => x * 2);

        // Meters reaches float through its implicit operator and "42" through IConvertible: 2.5 ×
        // 2 = 5 and 42 × 2 = 84.
        Assert.Equal(5f, twice.Invoke(new object[] { new Meters { value = 2.5f } }));
        Assert.Equal(84f, twice.Invoke(new object[] { "42" }));
    }

    [Fact]
    public void AFailedConversionDoesNotSpoilLaterValues()
    {
        FuncRef<decimal, decimal> same = new Func<decimal, decimal>(x => x);

        // "abc" doesn't convert to decimal; the next call must still get its own value, 4.5.
        Assert.ThrowsAny<Exception>(() => same.Invoke(new object[] { "abc" }));
        Assert.Equal(4.5m, same.Invoke(new object[] { "4.5" }));
    }

    [Fact]
    public void MissingArgumentsAndFunctionsGiveDefaults()
    {
        FuncRef<int, int, int> add = new Func<int, int, int>((a, b) => a + b);
        // Arguments not given take their defaults: 5 + 0, then 0 + 0.
        Assert.Equal(5, add.Invoke(new object[] { 5 }));
        Assert.Equal(0, add.Invoke());

        // A default wrapper holds no function and returns the default of its result type, through
        // either Invoke and through its conversion to Func.
        Assert.Equal(0, default(FuncRef<int, int>).Invoke(new object[] { 9 }));
        Assert.Equal(0, default(FuncRef<int, int, int>).Invoke(1, 2));
        Assert.Null(default(FuncRef<string>).Invoke());
        Assert.Equal(0, default(FuncRef).Invoke());
        Func<int, int, int> fallback = default(FuncRef<int, int, int>);
        Assert.Equal(0, fallback(1, 2));
    }

    [Fact]
    public void ACallOnAnotherThreadWaitsWhileAWrapperReadsTheSharedArguments()
    {
        var reading = new ManualResetEventSlim();
        var otherCalled = new ManualResetEventSlim();
        FuncRef<int, int, int, int, int, int> sum = new Func<int, int, int, int, int, int>((a, b, c, d, e) => a + b + c + d + e);
        FuncRef<int, int, int, int, int, int> other = new Func<int, int, int, int, int, int>((a, b, c, d, e) =>
        {
            otherCalled.Set();
            return 0;
        });
        // The converted wrapper takes its five inputs from the arguments of the call running now.
        Func<int> sumOfThisCall = sum.Convert<int>();
        FuncRef<int, int> first = new Func<int, int>(x =>
        {
            reading.Set();
            // first pauses here with 1 to 5 in the shared arguments and waits up to half a second
            // for the other thread's call, which is held until first returns, so the wait times
            // out.
            otherCalled.Wait(500);
            return sumOfThisCall();
        });
        var thread = new Thread(() =>
        {
            reading.Wait();
            other.Invoke(9, 9, 9, 9, 9);
        });
        thread.Start();

        // 1 + 2 + 3 + 4 + 5 = 15 shows the converted wrapper read this call's arguments, not the
        // other thread's 9s.
        Assert.Equal(15, first.Invoke(new object[] { 1, 2, 3, 4, 5 }));
        // The held call runs once first returns; after the join it has set otherCalled.
        thread.Join();
        Assert.True(otherCalled.IsSet);
    }
}
