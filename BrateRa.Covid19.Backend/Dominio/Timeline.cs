using System;
using System.Collections.Generic;

namespace BrateRa.Covid19.Backend.Dominio
{
    /// <summary>
    /// Daily totals by date, oldest first.
    /// </summary>
    public class Timeline
    {
        public Dictionary<DateTime, long> Cases { get; set; }

        public Dictionary<DateTime, long> Deaths { get; set; }

        public Dictionary<DateTime, long> Recovered { get; set; }
    }
}
