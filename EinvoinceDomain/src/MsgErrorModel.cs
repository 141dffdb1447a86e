/*
 * Holds one error message record with its header codes. Here NNhan is a DateTime, not the string
 * it is on the message models. TTTNhan and CustomerId default to 0.
 */
using System;

namespace Einvoince.Domain
{
    public class MsgErrorModel
    {
        public string MTDiep { get; set; }

        public string PBan { get; set; }

        public string MNNhan { get; set; }

        public string MNGui { get; set; }

        public string MTDTChieu { get; set; }

        public string MTDGoc { get; set; }

        public DateTime NNhan { get; set; }

        public int TTTNhan { get; set; }

        public string MLTDiep { get; set; }

        public int CustomerId { get; set; }
    }
}
