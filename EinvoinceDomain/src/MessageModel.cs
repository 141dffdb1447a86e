/*
 * Holds one message record. Its header codes are strings, the body is in TDiep, and it carries
 * status, creator, date, agency and customer. Date has a text twin in strDate, and PrettyXML is a
 * separate string. Nothing here fills these twins from their source fields.
 */
using System;

namespace Einvoince.Domain
{
    public class MessageModel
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

        public string ObjType { get; set; }

        public string ObjID { get; set; }

        public int? Status { get; set; }

        /// <summary>
        /// The only non-nullable number on this model, so an unset creator reads 0 instead of null.
        /// </summary>
        public int CreateBy { get; set; }

        public DateTime? Date { get; set; }

        public int? AgencyId { get; set; }

        public int? CustomerId { get; set; }



        public string strMsgCode { get; set; }

        public string strDate { get; set; }

        public string NGui { get; set; }

        public string NNhan { get; set; }

        /// <summary>
        /// Set on its own; nothing in this class builds it from TDiep.
        /// </summary>
        public string PrettyXML { get; set; }
    }
}
