using System;

/// <summary>
/// The time spent in one named section: the ticks between each start and the end that follows it,
/// added up.
/// </summary>
internal class CydemexPerformanceTrackerInfo
{
    private Int64 start = -1;

    public CydemexPerformanceTrackerInfo(string header)
    {
        Header = header;
    }

    public string Header { get; private set; }

    public Int64 Ticks { get; private set; }

    public void AddStart(Int64 t)
    {
        start = t;
    }

    /// <summary>
    /// An end without a start before it adds nothing.
    /// </summary>
    public void AddEnd(Int64 t)
    {
        if (start >= 0)
        {
            Ticks += t - start;
            start = -1;
        }
    }
}
