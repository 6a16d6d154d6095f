/*
 * Keeps one timing entry per header string, in the order headers first appear. Start and end marks
 * go to the entry that GetInfo finds or creates, and GetReport prints one line per entry in
 * milliseconds.
 */
using System.Collections.Generic;
using System;
using System.Text;

internal class CydemexPerformanceTrackerInfos : List<CydemexPerformanceTrackerInfo>
{
    public void AddStart(string s, Int64 t)
    {
        CydemexPerformanceTrackerInfo info = GetInfo(s);
        info.AddStart(t);
    }

    public void AddEnd(string s, Int64 t)
    {
        CydemexPerformanceTrackerInfo info = GetInfo(s);
        info.AddEnd(t);
    }

    public string GetReport()
    {
        StringBuilder b = new StringBuilder();

        foreach (CydemexPerformanceTrackerInfo info in this)
        {
            // TicksPerMillisecond is 10,000, so an entry holding 25,000 ticks prints as 2 ms when
            // Ticks is an integer.
            b.AppendFormat("{0} : {1} ms {2}", info.Header, info.Ticks / TimeSpan.TicksPerMillisecond, Environment.NewLine);
        }

        return b.ToString();
    }

    private CydemexPerformanceTrackerInfo GetInfo(string s)
    {
        string actualS = s;
        // The header match is exact and case-sensitive, so "Load" and "load" get separate entries.
        CydemexPerformanceTrackerInfo info = this.Find(delegate(CydemexPerformanceTrackerInfo infos) { return infos.Header.Equals(actualS); });

        if (info == null)
        {
            info = new CydemexPerformanceTrackerInfo(actualS);

            this.Add(info);
        }

        return info;
    }
}
