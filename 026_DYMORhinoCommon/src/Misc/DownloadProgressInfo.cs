using System;

namespace DYMO.Rhino.Common.Misc
{
    public class DownloadProgressInfo
    {
        public DownloadProgressInfo(long bytesReceived, long? totalBytes, TimeSpan elapsed)
        {
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes ?? 0L;
            Elapsed = elapsed;
        }

        public long BytesReceived { get; }

        /// <summary>
        /// The download's size, or 0 when it is not known.
        /// </summary>
        public long TotalBytes { get; }

        public TimeSpan Elapsed { get; }

        /// <summary>
        /// The part done, from 0 to 1; 0 while the total is not known.
        /// </summary>
        public double Fraction => TotalBytes > 0L ? (double)BytesReceived / TotalBytes : 0.0;
    }
}
