using System;

namespace JalveNix
{
    public static class PlatformDetector
    {
        /// <summary>
        /// True only on Windows Mobile 5 or later, which runs on Windows CE 5.1 and up.
        /// </summary>
        public static bool IsWM5()
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.WinCE && os.Version >= new Version(5, 1);
        }
    }
}
