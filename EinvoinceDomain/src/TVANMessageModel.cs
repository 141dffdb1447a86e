/*
 * Holds one message with header codes, a count, and the body in TDiep, plus a status, date and
 * agency id. Unlike MessageModel, Status and Date are not nullable and AgencyId is a string.
 */
using System;

namespace Einvoince.Domain
{
    public class TVANMessageModel
    {
        public string PBan { get; set; }

        public string MNNhan { get; set; }

        public string MNGui { get; set; }

        public string MLTDiep { get; set; }

        public string MTDiep { get; set; }

        public string MTDTChieu { get; set; }

        public string MTDGoc { get; set; }

        public string MST { get; set; }

        public int? SLuong { get; set; }



        public string TDiep { get; set; }

        public int Status { get; set; }

        public DateTime Date { get; set; }

        public string AgencyId { get; set; }
    }
}
