/*
 * Records one signing step for a notice. Type is stored as a byte, so it ranges from 0 to 255.
 */
using System;

namespace Einvoince.Domain
{
    public class SignProcessModel
    {
        public long Id { get; set; }

        public int NoticeissuedId { get; set; }

        public Byte Type { get; set; }

        public DateTime? CreateDate { get; set; }
    }
}
