using System;
using System.Collections.Generic;

/// <summary>
/// Play statistics, kept by StatisticDataFile. Sessions holds the start time of every session.
/// </summary>
public class StatData
{
    public List<DateTime> Sessions = new List<DateTime>();
    public int CountAttemptsInCurrentSession;
    public int CountTotalAttempts;
    public int LotterySpinCount;
    public int LotteryBadTrySequence;

    public void CreateSession()
    {
        Sessions.Add(DateTime.Now);
        CountAttemptsInCurrentSession = 0;
    }
}
