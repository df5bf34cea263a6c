using System;

namespace VelvoLio.Utility
{
    public class ConvertDateTime
    {
        public static DateTime GetNoralTime(string now)
        {
            // The base is 08:00, so seconds are read as UTC+8 clock time; "3600" gives 09:00.
            DateTime newT = new DateTime(1970, 1, 1, 8, 0, 0, 0);
            return newT.AddSeconds(Convert.ToDouble(now));
        }
    }
}
