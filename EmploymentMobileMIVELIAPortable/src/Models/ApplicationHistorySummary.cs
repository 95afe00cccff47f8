/*
 * Pairs a list of start/end periods with a job-target count; AppHistoryPeriod only stores the two
 * dates it is given and does not check their order.
 */
using System;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class AppHistoryPeriod
  {
    public AppHistoryPeriod(DateTime start, DateTime end)
    {
      this.StartDate = start;
      this.EndDate = end;
    }

    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
  }

  public class ApplicationHistorySummary
  {
    public List<AppHistoryPeriod> Periods { get; set; }
    public int JobTargets { get; set; }
  }
}
