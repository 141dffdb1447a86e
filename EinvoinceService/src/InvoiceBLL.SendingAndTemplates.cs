/*
 * Changes the send state and void details of invoices, manages invoice templates and looks up
 * invoice-related records, all through the inherited data-access objects and SaveChanges. The two
 * send-state methods load a customer's invoices by id, using SplitList to batch the ids when there
 * are more than 1000. They then stamp each invoice and save it on its own. Lookups that return one
 * record use FirstOrDefault and give null when nothing matches. Methods returning IQueryable only
 * build the query, so it runs when the caller enumerates it. GetInvoiceByDomSymNo resolves an
 * invoice by walking from template code to notice to invoice number.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Data.Entity;
using System.Data.Common;
using System.Data;
using System.Data.SqlTypes;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Loads the customer's invoices with the given ids and marks each as sent. Ids that belong
        /// to another customer are silently left out rather than rejected.
        /// </summary>
        public void UpdateIsSentInvoice(List<long> InvoiceIds, int CustomerId)
        {
            List<tblIvoice> invoices = new List<tblIvoice>();
            // Above 1000 ids, each chunk becomes its own query, so no single Contains list passes
            // 1000 entries; for example 2500 ids run as three queries of 1000, 1000 and 500, and
            // the results are appended in chunk order.
            if (InvoiceIds.Count > 1000)
            {
                foreach (var chunk in SplitList(InvoiceIds))
                {
                    var temp = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && chunk.Contains(e.Id)).ToList();
                    invoices.AddRange(temp);
                }
            }
            else
                invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && InvoiceIds.Contains(e.Id)).ToList();
            // The notice configuration is read once, from the first loaded invoice's
            // NoticeissuedId, and then applied to every invoice in the batch; an empty result
            // skips all work.
            var invoice = invoices.FirstOrDefault();
            if (invoice != null)
            {
                // Lay cau hinh phat hanh hoa don no
                NoticeCustomerModel notice = new NoticeBLL("").GetNotice(invoice.NoticeissuedId, CustomerId, 0);
                foreach (var inv in invoices)
                {
                    // An invoice with CMTMTTien 1 under a notice whose SendInvoiceType is 2 stops
                    // the whole call with a BusinessException saying, in Vietnamese, to send the
                    // invoice through the summary table.
                    if (inv.CMTMTTien == 1 && notice.SendInvoiceType == 2)
                    {
                        throw new BusinessException("Hãy gửi hóa đơn bằng bảng tổng hợp.");
                    }
                    inv.IsSent = true;
                    inv.StatusHD = 2;
                    inv.DateStatusHD = Now;
                    invoiceDAL.Update(inv);
                    // SaveChanges runs inside the loop, so each invoice is written before the next
                    // one is checked.
                    SaveChanges();
                }
            }
            
        }

        /// <summary>
        /// Reverses UpdateIsSentInvoice for the customer's invoices: it loads them the same way,
        /// including the chunking above 1000 ids. It skips the notice check and sets StatusHD back
        /// to 1.
        /// </summary>
        public void UpdateIsNotSentInvoice(List<long> InvoiceIds, int CustomerId)
        {
            List<tblIvoice> invoices = new List<tblIvoice>();
            if (InvoiceIds.Count > 1000)
            {
                foreach (var chunk in SplitList(InvoiceIds))
                {
                    var temp = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && chunk.Contains(e.Id)).ToList();
                    invoices.AddRange(temp);
                }
            }
            else
                invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && InvoiceIds.Contains(e.Id)).ToList();
            // An empty or fully unmatched id list leaves this loop with nothing to do; otherwise
            // each invoice is updated and saved one at a time.
            foreach (var invoice in invoices)
            {
                invoice.IsSent = false;
                invoice.StatusHD = 1;
                invoice.DateStatusHD = Now;
                invoiceDAL.Update(invoice);
                SaveChanges();
            }
        }

        /// <summary>
        /// Records void details on an invoice found by id alone, without a customer filter. The
        /// invoice must already have Status 5, or a BusinessException asking to cancel the invoice
        /// first is thrown.
        /// </summary>
        public void UpdateVoidInvoice(long id, string Email, string Content, string Url, int UserId)
        {
            var invoice = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == id);
            if (invoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn");
            }
            if (invoice.Status != 5)
            {
                throw new BusinessException("Vui lòng hủy hóa đơn trước");
            }

            // Blank or whitespace Email and Content keep the stored values, so callers can update
            // just one of them.
            invoice.Email = !string.IsNullOrWhiteSpace(Email) ? Email : invoice.Email;
            invoice.ContentInvoiceDelete = !string.IsNullOrWhiteSpace(Content) ? Content : invoice.ContentInvoiceDelete;
            // Unlike Email and Content, Url is written unconditionally, so a null or empty Url
            // replaces the stored one.
            invoice.UrlInvoiceDelete = Url;
            invoice.ModifiedDate = Now;
            invoice.ModifiedBy = UserId;
            invoiceDAL.Update(invoice);
            SaveChanges();
        }


        /// <summary>
        /// Lazily yields consecutive slices of at most nSize items, each a copy made by GetRange.
        /// For 2500 items, i takes the values 0, 1000 and 2000, and the last slice is
        /// Math.Min(1000, 500) = 500 long. An empty list yields nothing.
        /// </summary>
        public static IEnumerable<List<T>> SplitList<T>(List<T> locations, int nSize = 1000)
        {
            for (int i = 0; i < locations.Count; i += nSize)
            {
                yield return locations.GetRange(i, Math.Min(nSize, locations.Count - i));
            }
        }

        /// <summary>
        /// Returns invoices that have a row in mes.Message but no matching ETRAN message (the left
        /// join leaves MTDiep null). They must have no InvoiceMessage row and a Status other than 1
        /// or 5. Because of the inner join, an invoice with several mes.Message rows can appear
        /// once per row.
        /// </summary>
        public List<InvoiceModel> GetListInvoiceNotSent()
        {
            string sql = @"select i.* from tblIvoice i
                            JOIN mes.Message ehdm ON ehdm.ObjID = i.Id
                            LEFT OUTER JOIN ETRAN.dbo.Message etranm ON etranm.MTDGoc = ehdm.MTDGoc
                            WHERE i.Id NOT IN (select id from InvoiceMessage) AND i.Status not in (1,5)
                            AND etranm.MTDiep is null";
            return Query<InvoiceModel>(sql).ToList();
        }

        /// <summary>
        /// Projects every template with no filter at all; CMTMTTien and ExcludeSign are not mapped
        /// and stay at their model defaults.
        /// </summary>
        public IQueryable<CusIvoiceTemptModel> GetBasicSamples()
        {
            return cusInvoiceTemptDAL.GetAll().Select(e => new CusIvoiceTemptModel()
            {
                Id = e.Id,
                CustomerID = e.CustomerID,
                Code = e.Code,
                Datefotmat = e.Datefotmat,
                InvoiceType = e.InvoiceType,
                lang = e.lang,
                Name = e.Name,
                RowinPage = e.RowinPage,
                Status = e.Status,
                Type = e.Type,
                Image = e.Image,
                CQT = e.CQT,
                KPTQuan = e.KPTQuan
            });
        }

        /// <summary>
        /// Checks that the template exists before deleting by the same predicate, so a missing id
        /// raises a BusinessException instead of a silent no-op.
        /// </summary>
        public void DeleteLibInvoiceTempt(int IdInvoiceTempt)
        {
            var obj = cusInvoiceTemptDAL.GetAll().Where(e => e.Id == IdInvoiceTempt).FirstOrDefault();
            if (obj == null)
            {
                throw new BusinessException("");
            }
            cusInvoiceTemptDAL.Delete(e => e.Id == IdInvoiceTempt);
            SaveChanges();
        }

        /// <summary>
        /// Copies the model's fields onto a new entity and saves it at once; the model's Id is not
        /// copied.
        /// </summary>
        public void InsertCusInvoiceTempt(CusIvoiceTemptModel model)
        {
            tblCusivoiceTempt _invoiceTempt = new tblCusivoiceTempt();
            _invoiceTempt.Name = model.Name;
            _invoiceTempt.Code = model.Code;
            _invoiceTempt.CustomerID = model.CustomerID;
            _invoiceTempt.Type = model.Type;
            _invoiceTempt.Status = model.Status;
            _invoiceTempt.InvoiceType = model.InvoiceType;
            _invoiceTempt.RowinPage = model.RowinPage;
            _invoiceTempt.lang = model.lang;
            _invoiceTempt.Datefotmat = model.Datefotmat;
            _invoiceTempt.Image = model.Image;
            _invoiceTempt.KPTQuan = model.KPTQuan;
            _invoiceTempt.CMTMTTien = model.CMTMTTien;
            _invoiceTempt.ExcludeSign = model.ExcludeSign;
            _invoiceTempt.CQT = model.CQT;
            cusInvoiceTemptDAL.Add(_invoiceTempt);
            SaveChanges();
        }
        /// <summary>
        /// Loads the template by Id alone and overwrites its fields from the model, including
        /// CustomerID, so the model must carry every value to keep.
        /// </summary>
        public void UpdateCusInvoiceTempt(CusIvoiceTemptModel model, int Id)
        {
            var cusInvoice = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == Id);
            cusInvoice.Name = model.Name;
            cusInvoice.Code = model.Code;
            cusInvoice.Datefotmat = model.Datefotmat;
            cusInvoice.InvoiceType = model.InvoiceType;
            cusInvoice.lang = model.lang;
            cusInvoice.CustomerID = model.CustomerID;
            cusInvoice.RowinPage = model.RowinPage;
            cusInvoice.Status = model.Status;
            cusInvoice.Type = model.Type;
            cusInvoice.Image = model.Image;
            cusInvoice.KPTQuan = model.KPTQuan;
            cusInvoice.CMTMTTien = model.CMTMTTien;
            cusInvoice.ExcludeSign = model.ExcludeSign;
            cusInvoiceTemptDAL.Update(cusInvoice);
            SaveChanges();
        }


        /// <summary>
        /// Returns the template with this id, or null; a Customerid of 0 or less drops the customer
        /// filter, so any customer's template can match.
        /// </summary>
        public CusIvoiceTemptModel GetCusInvoiceTemptById(int cusInvoiceId, int Customerid = 0)
        {
            var query = cusInvoiceTemptDAL.GetAll();
            query = query.Where(e => e.Id == cusInvoiceId);
            if (Customerid > 0) query = query.Where(e => e.CustomerID == Customerid);
            return query
                .Select(e => new CusIvoiceTemptModel()
                {
                    Id = e.Id,
                    Name = e.Name,
                    CustomerID = e.CustomerID,
                    Code = e.Code,
                    Datefotmat = e.Datefotmat,
                    InvoiceType = e.InvoiceType,
                    lang = e.lang,
                    RowinPage = e.RowinPage,
                    Status = e.Status,
                    Type = e.Type,
                    Image = e.Image,
                    CQT = e.CQT,
                    KPTQuan = e.KPTQuan,
                    CMTMTTien = e.CMTMTTien,
                    ExcludeSign = e.ExcludeSign
                }).FirstOrDefault();
        }

        /// <summary>
        /// An InvoiceType of 0 or less returns all templates; the query is deferred until the
        /// caller enumerates it.
        /// </summary>
        public IQueryable<CusIvoiceTemptModel> GetCusInvoiceTemptByInvoiceType(int InvoiceType = 0)
        {
            var query = cusInvoiceTemptDAL.GetAll();
            if (InvoiceType > 0) query = query.Where(e => e.InvoiceType == InvoiceType);
            return query
                .Select(e => new CusIvoiceTemptModel()
                {
                    Id = e.Id,
                    CustomerID = e.CustomerID,
                    Code = e.Code,
                    Datefotmat = e.Datefotmat,
                    InvoiceType = e.InvoiceType,
                    lang = e.lang,
                    Name = e.Name,
                    RowinPage = e.RowinPage,
                    Status = e.Status,
                    Type = e.Type,
                    Image = e.Image,
                    CQT = e.CQT,
                    KPTQuan = e.KPTQuan,
                    CMTMTTien = e.CMTMTTien,
                    ExcludeSign = e.ExcludeSign
                });
        }

        /// <summary>
        /// Each filter is optional: a null or empty code and a null isCQT are ignored, so calling
        /// with no arguments returns every template. CMTMTTien and ExcludeSign are not projected
        /// here.
        /// </summary>
        public IQueryable<CusIvoiceTemptModel> GetCusInvoiceTemptByCode(string code = "", bool? isCQT = null)
        {
            var query = cusInvoiceTemptDAL.GetAll();
            if (!String.IsNullOrEmpty(code)) query = query.Where(e => e.Code == code);
            if (isCQT != null) query = query.Where(e => e.CQT == isCQT);
            return query
                .Select(e => new CusIvoiceTemptModel()
                {
                    Id = e.Id,
                    CustomerID = e.CustomerID,
                    Code = e.Code,
                    Datefotmat = e.Datefotmat,
                    InvoiceType = e.InvoiceType,
                    lang = e.lang,
                    Name = e.Name,
                    RowinPage = e.RowinPage,
                    Status = e.Status,
                    Type = e.Type,
                    Image = e.Image,
                    CQT = e.CQT,
                    KPTQuan = e.KPTQuan
                });
        }

        /// <summary>
        /// Returns the electricity details row for the invoice, or null when the invoice has none;
        /// if several rows share the InvoiceId, the first one the database returns is used.
        /// </summary>
        public InvoiceElectricModel GetElectricInvoice(long invoiceId)
        {
            return invoiceElectricDAL.GetAll()
                .Where(e => e.InvoiceId == invoiceId)
                .Select(e => new InvoiceElectricModel()
                {
                    InvoiceId = e.InvoiceId,
                    CuoiKyDichVu = e.CuoiKyDichVu,
                    CuoiKyHanhChanh = e.CuoiKyHanhChanh,
                    CuoiKySinhHoat = e.CuoiKySinhHoat,
                    DauKyDichVu = e.DauKyDichVu,
                    DauKyHanhChanh = e.DauKyHanhChanh,
                    DauKySinhHoat = e.DauKySinhHoat,
                    DonGiaDichVu = e.DonGiaDichVu,
                    DonGiaHanhChanh = e.DonGiaHanhChanh,
                    DonGiaSinhHoat = e.DonGiaSinhHoat,
                    PhiBaoVeMoitruong = e.PhiBaoVeMoitruong,
                    PhiDichVuMoiTruongRung = e.PhiDichVuMoiTruongRung,
                    ThanhTienDichVu = e.ThanhTienDichVu,
                    ThanhTienHanhChanh = e.ThanhTienHanhChanh,
                    ThanhTienSinhHoat = e.ThanhTienSinhHoat,
                    ThueTaiNguyenNuoc = e.ThueTaiNguyenNuoc,
                    TieuThuDichVu = e.TieuThuDichVu,
                    TieuThuHanhChanh = e.TieuThuHanhChanh,
                    TieuThuSinhHoat = e.TieuThuSinhHoat
                }).FirstOrDefault();
        }
        /// <summary>
        /// Matches the export record on its own Id equal to invoiceId, and returns null when none
        /// exists.
        /// </summary>
        public InvoiceXKKVCBNModel GetInvoiceXKKVCBN(long invoiceId, int customerId)
        {
            return invoiceXKKVCBNDAL.GetAll()
                .Where(e => e.Id == invoiceId)
                .Select(e => new InvoiceXKKVCBNModel()
                {
                    ContractNo = e.ContractNo,
                    DateofExport = e.DateofExport,
                    DateofImport = e.DateofImport,
                    Id = e.Id,
                    ManeuverAbout = e.ManeuverAbout,
                    ManeuverCommandDate = e.ManeuverCommandDate,
                    ManeuverCommandDepartment = e.ManeuverCommandDepartment,
                    ManeuverCommandNo = e.ManeuverCommandNo,
                    ModesofTransport = e.ModesofTransport,
                    PlaceofExport = e.PlaceofExport,
                    PlaceofImport = e.PlaceofImport,
                    Supplier = e.Supplier,
                    Type = e.Type,
                    TransporterName = e.TransporterName,
                    ContractName1 = e.ContractName1,
                    ContractName2 = e.ContractName2,
                    ContractName11 = e.ContractName11,
                    ContractName21 = e.ContractName21
                }).FirstOrDefault();
        }

        /// <summary>
        /// Resolves an invoice id from template code, symbol and invoice number for one customer,
        /// returning null when the chain breaks. The default CustomerId of 0 only matches rows
        /// stored with customer 0.
        /// </summary>
        public long? GetInvoiceByDomSymNo(string TemptCode, string Symbol, int CustomerId = 0, int invoiceNumber = 0, bool NeedActive = true, int BranchId = 0)
        {
            var query = invoiceTemptDAL.GetAll().Where(e => e.TemptCode == TemptCode && e.CustomerID == CustomerId);
            // A BranchId of 0 or less leaves templates from every branch of the customer in play.
            if (BranchId > 0)
            {
                query = query.Where(e => e.BranchId == BranchId);
            }
            // The template ids are materialized first so the notice query can use them as a
            // Contains list.
            var temptIds = query.Select(e => e.Id).ToList();
            List<int> noticeIds;
            if (NeedActive)
            {
                // With NeedActive, only notices with Status 2 count, and exactly one must match.
                noticeIds = noticeissuedDAL.GetAll().Where(e => temptIds.Contains(e.IvoiceTemptId) && e.Symbol == Symbol && e.CustomerId == CustomerId && e.Status == 2).Select(e => e.Id).ToList();
                int noticeId = noticeIds.FirstOrDefault();
                // Zero or several matching notices return null. With zero, noticeId would be 0
                // from FirstOrDefault, so the count check is what prevents a lookup against notice
                // 0.
                if (noticeIds.Count() != 1 && NeedActive) return default(long?);
                var invoice = invoiceDAL.GetAll().Where(e => e.InvoiceNumber == invoiceNumber && noticeId == e.NoticeissuedId).FirstOrDefault();
                if(invoice != null)
                    return invoice.Id;
            }
            else
            {
                // Without NeedActive, notices of any status are tried one by one in the order
                // returned, and the first notice holding that invoice number wins.
                noticeIds = noticeissuedDAL.GetAll().Where(e => temptIds.Contains(e.IvoiceTemptId) && e.Symbol == Symbol && e.CustomerId == CustomerId).Select(e => e.Id).ToList();
                foreach(var nId in noticeIds)
                {
                    var item = invoiceDAL.GetAll().Where(e => e.InvoiceNumber == invoiceNumber && nId == e.NoticeissuedId).FirstOrDefault();
                    if (item != null)
                        return item.Id;
                }
            }
            return default(long?);
        }

        /// <summary>
        /// Returns one adjustment record for the customer, or null. A positive Id picks the record,
        /// and a positive InvoiceId matches it on either the adjusted or the original invoice side.
        /// With notCanceled, records with Status 3 are excluded. When several match, FirstOrDefault
        /// takes whichever the database returns first, as there is no ordering.
        /// </summary>
        public AdjustedInvoiceModel GetAdjustedInvoice(long Id = 0, long InvoiceId = 0, int? customerID = 0, bool notCanceled = false)
        {
            var query = adjustedInvoiceDAL.GetAll().Where(e => e.CustomerID == customerID);
            if (Id > 0) query = query.Where(e => e.Id == Id);
            if (InvoiceId > 0) query = query.Where(e => e.AdjustedInvoiceId == InvoiceId || e.InvoiceId == InvoiceId);
            if (notCanceled) query = query.Where(e => e.Status != 3);
            return query.Select(e => new AdjustedInvoiceModel()
            {
                Id = e.Id,
                AdjustedContent = e.AdjustedContent,
                AdjustedDate = e.AdjustedDate,
                AdjustedInvoiceId = e.AdjustedInvoiceId,
                AdjustedInvoiceNumber = e.AdjustedInvoiceNumber,
                AdjustedNoticeissuedId = e.AdjustedNoticeissuedId,
                AdjustedUrl = e.AdjustedUrl,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerID = e.CustomerID,
                InvoiceId = e.InvoiceId,
                InvoiceNumber = e.InvoiceNumber,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                NoticeissuedId = e.NoticeissuedId,
                Status = e.Status,
                Type = e.Type,
                DocumentNo = e.DocumentNo,
                BeforeAdjust = e.BeforeAdjust,
                AfterAdjust = e.AfterAdjust
            }).FirstOrDefault();
        }
        /// <summary>
        /// Deferred query of a customer's adjustment records. Unlike the single-record overload, a
        /// positive invoiceId only matches the InvoiceId column and not AdjustedInvoiceId.
        /// </summary>
        public IQueryable<AdjustedInvoiceModel> GetAdjustedInvoice(int customerId = 0, long invoiceId = 0)
        {
            var query = adjustedInvoiceDAL.GetAll().Where(e => e.CustomerID == customerId);
            if (invoiceId > 0) query = query.Where(e => e.InvoiceId == invoiceId);
            return query.Select(e => new AdjustedInvoiceModel()
            {
                Id = e.Id,
                AdjustedContent = e.AdjustedContent,
                AdjustedDate = e.AdjustedDate,
                AdjustedInvoiceId = e.AdjustedInvoiceId,
                AdjustedInvoiceNumber = e.AdjustedInvoiceNumber,
                AdjustedNoticeissuedId = e.AdjustedNoticeissuedId,
                AdjustedUrl = e.AdjustedUrl,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerID = e.CustomerID,
                InvoiceId = e.InvoiceId,
                InvoiceNumber = e.InvoiceNumber,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                NoticeissuedId = e.NoticeissuedId,
                Status = e.Status,
                Type = e.Type,
                DocumentNo = e.DocumentNo,
                BeforeAdjust = e.BeforeAdjust,
                AfterAdjust = e.AfterAdjust
            });
        }
    }
}
