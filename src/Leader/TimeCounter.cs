using System.Diagnostics;

namespace Leader;

/// <summary>
/// Measures time since it was started or last reset. One that is not started is timed out at once.
/// </summary>
public class TimeCounter
{
    private readonly Stopwatch watch = new();

    public TimeCounter(bool start)
    {
        if (start)
            watch.Start();
    }

    public bool IsTimeout(int ms, bool reset)
    {
        var timeout = !watch.IsRunning || watch.ElapsedMilliseconds >= ms;
        if (timeout && reset)
            watch.Restart();
        return timeout;
    }
}
