/*
 * Builds filtered, paged list queries over declaration records and returns them as view models.
 * Each list method starts from a data-access GetAll query scoped by customer or agency, adds a
 * filter only when its parameter is set or above its default, orders newest first, and writes the
 * size of the whole filtered set to total before applying Skip and Take. The 300-declaration list
 * runs its queries at once and fills two display strings from preloaded detail rows. The other
 * list methods return an IQueryable, so total is counted at call time but the page is only read
 * when the caller enumerates it. The last method left-joins detail rows onto one customer's 300
 * headers.
 */
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Einvoince.Service
{
    public partial class DeclarationBLL : BLLBase
    {
        /// <summary>
        /// Returns a fully loaded list. Each item's strTemptCode is its first detail's TemptCode
        /// plus Symbol, and strInvoiceNumber is every detail invoice number joined with "; ".
        /// </summary>
        public List<Declaration300Model> GetListDeclarationSSWithPaging(out int total, int skip = 0, int take = 0, int customerID = 0, int type = 0, DateTime? fromDate = null, DateTime? toDate = null)
        {
            // The customer filter always applies, so the default customerID of 0 matches only rows
            // whose CustomerID is 0, not all customers.
            var query = _declaration300DAL.GetAll().Where(e => e.CustomerID == customerID);
            // A type of 0 or below skips the Loai filter. Any positive type must match exactly.
            if (type > 0)
            {
                query = query.Where(e => e.Loai == type);
            }
            if (fromDate.HasValue)
            {
                query = query.Where(e => e.CreateDate >= fromDate);
            }
            if (toDate.HasValue)
            {
                query = query.Where(e => e.CreateDate <= toDate);
            }
            // The IDs are read from the filtered query before paging. The detail fetch below
            // therefore loads details for every matching header, not just the current page, and
            // sends the array as a Contains list.
            var _declareIds = query.Select(e => e.ID).ToArray();
            query = query.Include(e => e.Declaration300Detail)
                .OrderByDescending(declare => declare.ID);
            // The count covers the filtered set before paging. For example, with 45 matches, skip
            // 20 and take 10, total is 45 and at most 10 items come back.
            total = query.Count();
            // A skip of 0 or below starts at the first row. A take of 0 or below returns every
            // remaining row, so the defaults return the whole filtered set.
            if (skip > 0)
            {
                query = query.Skip(skip);
            }
            if (take > 0)
            {
                query = query.Take(take);
            }
            // lấy detail theo parentID nếu declare300 có detail
            var _declaredDetail = _declaration300DetailDAL.GetAll().Where(e => _declareIds.Contains(e.ParentID)).ToList();
            // These two strings are declared once outside the loop and reset for each item.
            // Without the reset, one item's values could carry into the next.
            string templateCode = string.Empty;
            string invoiceNumber = string.Empty;
            // The paged query runs here and is materialized with ID descending as its order.
            // Paging and ordering must already be applied to the query at this point.
            var rtn = query.Select(e => new Declaration300Model()
            {
                ID = e.ID,
                TNNT = e.TNNT,
                MST = e.MST,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Loai = e.Loai,
                So = e.So,
                NTBCCQT = e.NTBCCQT,
                MDVQHNSach = e.MDVQHNSach,
                DDanh = e.DDanh,
                NTBao = e.NTBao,
                Status = e.Status,
                SignXmlFile = e.SignXmlFile,
                DateStatusDK = e.DateStatusDK,
                MTLoi = e.MTLoi,
                SoTax = e.SoTax,
                NTBaoTax = e.NTBaoTax,
                CDanh = e.CDanh,
            }).ToList();
            // map các thuộc tính strTemptCode, strInvoiceNumber
            foreach (var item in rtn)
            {
                // Details are matched in memory from the preloaded list, so this loop makes no
                // further database calls. An item with no details keeps empty strings.
                var dtl = _declaredDetail.Where(e => e.ParentID == item.ID).ToList();
                if (dtl != null)
                {
                    templateCode = string.Empty;
                    invoiceNumber = string.Empty;
                    var arrInv = dtl.Select(e => e.InvoiceNumber).ToArray();
                    // Only the first detail supplies the template code, even if later details
                    // differ. For example, details with TemptCode "A" and Symbol "B", and invoice
                    // numbers 5 and 7, give strTemptCode "AB" and strInvoiceNumber "5; 7".
                    if (dtl.Any())
                        templateCode = dtl.FirstOrDefault().TemptCode + dtl.FirstOrDefault().Symbol;
                    if (arrInv.Count() > 0)
                    {
                        invoiceNumber = string.Join("; ", arrInv);
                    }
                    item.strTemptCode = templateCode;
                    item.strInvoiceNumber = invoiceNumber;
                }
            }
            return rtn;
        }
        /// <summary>
        /// Admin search across customers. With no agency, tax code, authority or dates given and
        /// the status left at -1, it lists every declaration.
        /// </summary>
        public IQueryable<DeclarationModel> GetListDeclarationAdminWithPaging(out int total, int skip = 0, int take = 0, string taxcode = "", DateTime? fromDate = null, DateTime? toDate = null, decimal status = -1, int taxAuthorities = 0, int agencyId = 0)
        {
            //search by customers
            var customers = customerDAL.GetAll();
            // customerIds stays an unexecuted query. It is composed into the declaration query as
            // a subquery and is used only when agencyId is positive.
            if (agencyId > 0)
            {
                customers = customers.Where(customer => customer.AgencyId == agencyId);
            }
            var customerIds = customers.Select(customer => customer.Id);

            //query
            var query = declarationDAL.GetAll();

            //build
            if (agencyId > 0)
            {
                // Without a positive agencyId, declarations from all customers are included.
                query = query.Where(declare => customerIds.Contains(declare.CustomerId));
            }
            if (fromDate.HasValue)
            {
                query = query.Where(declare => declare.NLap >= fromDate);
            }
            if (toDate.HasValue)
            {
                query = query.Where(declare => declare.NLap <= toDate);
            }
            // Status is a decimal. The default of -1 means any status, while 0 is a real value
            // that filters.
            if (status > -1)
            {
                query = query.Where(declare => declare.Status == status);
            }
            if (!string.IsNullOrEmpty(taxcode))
            {
                // This is a substring match, so a partial tax code returns every MST that contains
                // it.
                query = query.Where(declare => declare.MST.Contains(taxcode));
            }
            if (taxAuthorities > 0)
            {
                // The authority number is compared as a string against Id and ParentId. This
                // matches the authority itself and its direct children one level down, not deeper
                // descendants.
                var cqt = _CQTDAL.GetAll().Where(e => e.Id == taxAuthorities.ToString() || e.ParentId == taxAuthorities.ToString()).Select(e => e.Id);
                query = query.Where(declare => cqt.Contains(declare.MCQTQLy));
            }
            // Entity Framework requires sorted input before Skip, so the ordering must stay ahead
            // of the paging calls.
            query = query.OrderByDescending(declare => declare.NLap);
            // Counting only Id keeps the count query narrow. The count still reflects the full
            // filtered set before paging.
            total = query.Select(e => e.Id).Count();
            if (skip > 0)
            {
                query = query.Skip(skip);
            }
            if (take > 0)
            {
                query = query.Take(take);
            }

            //select
            return query.Select(e => new DeclarationModel()
            {
                Id = e.Id,
                CustomerId = e.CustomerId,
                CBTHop = e.CBTHop,
                CDDu = e.CDDu,
                CDLQTCTN = e.CDLQTCTN,
                CDLTTDCQT = e.CDLTTDCQT,
                CMa = e.CMa,
                CQTQLy = e.CQTQLy,
                CTu = e.CTu,
                DCLHe = e.DCLHe,
                DCTDTu = e.DCTDTu,
                DDanh = e.DDanh,
                DTLHe = e.DTLHe,
                HDBHang = e.HDBHang,
                HDBHDTQGia = e.HDBHDTQGia,
                HDBTSCong = e.HDBTSCong,
                HDGTGT = e.HDGTGT,
                HDKhac = e.HDKhac,
                HThuc = e.HThuc,
                KCMa = e.KCMa,
                LDKUNhiem = e.LDKUNhiem,
                MCQTQLy = e.MCQTQLy,
                MSo = e.MSo,
                MST = e.MST,
                NLap = e.NLap,
                NLHe = e.NLHe,
                NNTDBKKhan = e.NNTDBKKhan,
                NNTKTDNUBND = e.NNTKTDNUBND,
                Ten = e.Ten,
                TNNT = e.TNNT,
                DeclarationNo = e.DeclarationNo,
                Status = e.Status,
                DateStatusDK = e.DateStatusDK,
                MTLoi = e.MTLoi,
                CMTMTTien = e.CMTMTTien,
                MCCQT = e.MCCQT
            });
        }
        /// <summary>
        /// Per-customer listing with the same date and status rules as the admin search. An id from
        /// another customer yields nothing, because the customer filter always applies.
        /// </summary>
        public IQueryable<DeclarationModel> GetListDeclarationWithPaging(out int total, int skip = 0, int take = 0, DateTime? fromDate = null, DateTime? toDate = null, decimal status = -1, int customerId = 0, int id = 0)
        {
            var query = declarationDAL.GetAll().Where(e => e.CustomerId == customerId);
            if (fromDate.HasValue)
            {
                query = query.Where(declare => declare.NLap >= fromDate);
            }
            if (toDate.HasValue)
            {
                query = query.Where(declare => declare.NLap <= toDate);
            }
            if (status > -1)
            {
                query = query.Where(declare => declare.Status == status);
            }
            if (id > 0)
            {
                query = query.Where(declare => declare.Id == id);
            }
            // NLap descending gives newest first and satisfies the sorted-input requirement of the
            // Skip below.
            query = query.OrderByDescending(declare => declare.NLap);
            total = query.Select(e => e.Id).Count();
            if (skip > 0)
            {
                query = query.Skip(skip);
            }
            if (take > 0)
            {
                query = query.Take(take);
            }
            return query.Select(e => new DeclarationModel()
            {
                Id = e.Id,
                CustomerId = e.CustomerId,
                CBTHop = e.CBTHop,
                CDDu = e.CDDu,
                CDLQTCTN = e.CDLQTCTN,
                CDLTTDCQT = e.CDLTTDCQT,
                CMa = e.CMa,
                CQTQLy = e.CQTQLy,
                CTu = e.CTu,
                DCLHe = e.DCLHe,
                DCTDTu = e.DCTDTu,
                DDanh = e.DDanh,
                DTLHe = e.DTLHe,
                HDBHang = e.HDBHang,
                HDBHDTQGia = e.HDBHDTQGia,
                HDBTSCong = e.HDBTSCong,
                HDGTGT = e.HDGTGT,
                HDKhac = e.HDKhac,
                HThuc = e.HThuc,
                KCMa = e.KCMa,
                LDKUNhiem = e.LDKUNhiem,
                MCQTQLy = e.MCQTQLy,
                MSo = e.MSo,
                MST = e.MST,
                NLap = e.NLap,
                NLHe = e.NLHe,
                NNTDBKKhan = e.NNTDBKKhan,
                NNTKTDNUBND = e.NNTKTDNUBND,
                Ten = e.Ten,
                TNNT = e.TNNT,
                DeclarationNo = e.DeclarationNo,
                Status = e.Status,
                DateStatusDK = e.DateStatusDK,
                MTLoi = e.MTLoi,
                CMTMTTien = e.CMTMTTien,
                MCCQT = e.MCCQT
            });
        }
        /// <summary>
        /// Lists 400 declarations for one customer. Unlike the status parameters of the other
        /// methods, status here defaults to 0, so callers must pass -1 to include every status.
        /// </summary>
        public IQueryable<Declaration400Model> GetListDeclaration400WithPaging(out int total, int skip = 0, int take = 0, DateTime? fromDate = null, DateTime? toDate = null, int customerId = 0, int branchId = 0, int type = 0, int status = 0, int id = 0)
        {
            // type = 0: hàng hóa, dịch vụ; 1: Hóa đơn thuế GTGT thu hộ; 2: Có hủy, mất, thay thế, tiền
            var query = _declaration400DAL.GetAll().Where(e => e.CustomerID == customerId);
            // A positive branchId returns that branch's rows plus rows with no branch set.
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId || e.BranchId == null);
            }
            if (fromDate.HasValue)
            {
                query = query.Where(declare => declare.NLap >= fromDate);
            }
            if (toDate.HasValue)
            {
                query = query.Where(declare => declare.NLap <= toDate);
            }
            // Since type defaults to 0, this block runs unless a negative type is passed. Type 0
            // keeps LHHoa 1 or 2, and type 1 keeps LHHoa 9, both only where CMTMTTien is null or
            // 0. Any other non-negative type, such as 2 or 5, keeps CMTMTTien 1 whatever LHHoa is.
            if (type > -1)
            {
                if (type == 0)
                    query = query.Where(e => (e.LHHoa == 1 || e.LHHoa == 2) && (e.CMTMTTien == null || e.CMTMTTien == 0));
                else if (type == 1)
                    query = query.Where(e => e.LHHoa == 9 && (e.CMTMTTien == null || e.CMTMTTien == 0));
                else
                    query = query.Where(e => e.CMTMTTien == 1);
            }
            if (status > -1)
            {
                query = query.Where(e => e.Status == status);
            }
            if (id > 0)
            {
                // A positive id narrows the result to one record while the customer and other
                // filters still apply.
                query = query.Where(e => e.ID == id);
            }
            query = query.OrderByDescending(e => e.NLap);
            // The total is taken after all filters and ordering but before Skip and Take.
            total = query.Select(e => e.ID).Count();
            if (skip > 0)
            {
                query = query.Skip(skip);
            }
            if (take > 0)
            {
                query = query.Take(take);
            }
            return query.Select(e => new Declaration400Model()
            {
                ID = e.ID,
                SBTHDLieu = e.SBTHDLieu,
                LKDLieu = e.LKDLieu,
                KDLieu = e.KDLieu,
                LDau = e.LDau,
                BSLThu = e.BSLThu,
                NLap = e.NLap,
                HDDIn = e.HDDIn,
                LHHoa = e.LHHoa,
                TNNT = e.TNNT,
                MST = e.MST,
                CreateBy = e.CreateBy,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                CustomerID = e.CustomerID,
                SignXmlFile = e.SignXmlFile,
                Status = e.Status,
                DateStatusHD = e.DateStatusHD,
                MTLoi = e.MTLoi,
                CMTMTTien = e.CMTMTTien,
                MoneyCode = e.MoneyCode
            });
        }
        /// <summary>
        /// Left-joins detail rows onto the customer's 300 headers by ParentID. The detail side is
        /// not filtered by customer, so details with no matching header for this customer still
        /// appear. An invoiceId of 0 or below keeps every detail.
        /// </summary>
        public IQueryable<DeclarationSS04Model> GetDeclarationSS04FromDetail(int customerID = 0, int invoiceId = 0)
        {
            var detail = _declaration300DetailDAL.GetAll();
            if (invoiceId > 0)
            {
                detail = detail.Where(e => e.InvoiceID == invoiceId);
            }
            var declares = _declaration300DAL.GetAll().Where(e => e.CustomerID == customerID);
            return (from declare300Detail in detail
                    join _declare300 in declares on declare300Detail.ParentID equals _declare300.ID into _declares300
                    from _declare300 in _declares300.DefaultIfEmpty()
                    select new DeclarationSS04Model()
                    {
                        // When no header matches, ID falls back to 0 and Status to -1. Results are
                        // ordered by detail ID, newest first.
                        DetailID = declare300Detail.ID,
                        InvoiceID = declare300Detail.InvoiceID,
                        Type = declare300Detail.Type,
                        DetailMTLoi = declare300Detail.MTLoi,
                        DetailStatus = declare300Detail.Status,
                        ID = _declare300 != null ? _declare300.ID : 0,
                        Status = _declare300 != null ? _declare300.Status : -1
                    }).OrderByDescending(e => e.DetailID);
        }
    }
}
