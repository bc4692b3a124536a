using System;
using System.Threading;

namespace TORMETO.FileWatcherLib;

public sealed class StopableTimer : IDisposable
{
    private readonly Timer _timer;
    private readonly TimeSpan _period;

    /// <summary>
    /// This is the Timer constructor. It sets up the basics and marks the timer as stopped.
    /// </summary>
    /// <param name="callback">Callback function/method with [void (void)] signature.</param>
    /// <param name="period">タイマ動作の間隔。</param>
    public StopableTimer(Action callback, TimeSpan period)
    {
        if (callback == null)
        {
            throw new ArgumentNullException(nameof(callback));
        }
        // Created with infinite due time and period, so nothing fires until Start.
        _timer = new Timer(_ => callback(), null, Timeout.Infinite, Timeout.Infinite);
        _period = period;
        IsRunning = false;
    }

    /// <summary>
    /// タイマが動作中だったら true を返します。
    /// </summary>
    public bool IsRunning { get; private set; }

    /// <summary>
    /// タイマを停止します。
    /// </summary>
    public void Stop()
    {
        if (IsRunning)
        {
            // Callbacks already queued to the thread pool can still run after Stop returns.
            _timer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            IsRunning = false;
        }
    }

    /// <summary>
    /// タイマを開始します。
    /// </summary>
    public void Start()
    {
        if (!IsRunning)
        {
            // The first tick comes after one full period, not immediately.
            _timer.Change(_period, _period);
            IsRunning = true;
        }
    }

    /// <summary>
    /// Dispose does not wait for a running callback to finish.
    /// </summary>
    public void Dispose()
    {
        Stop();
        _timer.Dispose();
    }
}
