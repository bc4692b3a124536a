/*
 * Extends ResponseNode with a file's blob id, version, size, hash, voucher type and timestamp
 * details.
 */
using System;

namespace TORMETO.Hub.EDoc.Models
{
    public class ResponseFile : ResponseNode
    {
        public string global_blob_id { get; set; }
        public int version { get; set; }
        public long size { get; set; }
        public string hash { get; set; }
        public TimestampStatus timestamp_status { get; set; }
        /// <summary>
        /// Nullable, so this can be left without a timestamp value.
        /// </summary>
        public DateTime? timestamped_at { get; set; }
        public VoucherType voucher_type { get; set; }
    }
}
