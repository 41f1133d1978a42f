// Stand-in for the phone's UI thread: one thread runs all the app's work, in the order it is posted.
using System.Collections.Concurrent;

namespace PhoneHost;

public sealed class PhoneContext : SynchronizationContext
{
    static readonly TimeSpan Patience = TimeSpan.FromSeconds(30);

    readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new();
    readonly int mainThread = Environment.CurrentManagedThreadId;
    int operations;

    public bool IsMainThread => Environment.CurrentManagedThreadId == mainThread;

    public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

    public override void Send(SendOrPostCallback d, object state)
    {
        if (IsMainThread) { d(state); return; }
        using var done = new ManualResetEventSlim();
        Post(_ => { try { d(state); } finally { done.Set(); } }, null);
        done.Wait();
    }

    // async void methods count themselves in and out here.
    public override void OperationStarted() => Interlocked.Increment(ref operations);
    public override void OperationCompleted() => Interlocked.Decrement(ref operations);

    /// <summary>An exception the app let go, as a phone's log would show it.</summary>
    public static void Report(Exception e)
    {
        e = e.GetBaseException();
        Console.Out.WriteLine("!! " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
    }

    /// <summary>
    /// Runs posted work until nothing is queued and no async void method is still running, so the
    /// screen is settled; afterEach runs after every piece of work.
    /// </summary>
    public void Settle(Action afterEach)
    {
        while (queue.TryTake(out var work) || (Volatile.Read(ref operations) > 0 && queue.TryTake(out work, Patience)))
        {
            try { work.callback(work.state); }
            catch (Exception e) { Report(e); }
            afterEach();
        }
    }
}
