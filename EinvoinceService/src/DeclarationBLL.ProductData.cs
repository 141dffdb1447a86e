/*
 * Builds the product-level detail rows for a declaration and inserts Declaration300 records. It
 * narrows issued notices to a customer and declaration type, then keeps invoices on those notices
 * within an optional date range. Invoices already listed on the customer's Status 0 declarations
 * are excluded before their lines are joined. Ordinary (Status 2) and adjustment (Status 3) lines
 * are grouped separately, and tax amounts and a 1-based Index are set on the merged list.
 * InsertDeclaration300TT32 copies a model into a new entity, saves it, and returns its ID, or 0 on
 * any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.Domain;
using Einvoince.Service;
using Einvoince.DAL;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class DeclarationBLL : BLLBase
    {
        public List<Declaration400DetailModel> GetDataFor400Product(int CustomerId, int branchId, string LKDLieu, DateTime? FDate = null, DateTime? TDate = null, int NoticeId = 0, int[] includeInvoiceNumber = null)
        {
            var notices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId && e.LKDLieu == LKDLieu && e.SendInvoiceType == 2 && (e.LHHoa == 1 || e.LHHoa == 2));
            if (branchId > 0)
            {
                notices = notices.Where(e => e.BranchId == branchId);
            }
            if (NoticeId > 0)
            {
                notices = notices.Where(e => e.Id == NoticeId);
            }
            var arrNoticeId = notices.Select(e => e.Id).ToArray();
            // Only invoices with Status 2, 3, 6 or 10 and IsTH false are kept, and only those
            // issued on one of the notices selected above.
            var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && (e.Status == 2 || e.Status == 3 || e.Status == 6 || e.Status == 10) && e.IsTH == false && arrNoticeId.Contains((int)e.NoticeissuedId));
            if (FDate != null)
            {
                // Both date bounds are inclusive and compare against the full DateofInvoice value.
                invoices = invoices.Where(e => FDate <= e.DateofInvoice);
            }
            if (TDate != null)
            {
                invoices = invoices.Where(e => TDate >= e.DateofInvoice);
            }
            // Ids of the customer's Status 0 declarations with the same LKDLieu and LHHoa 1 or 2,
            // used only to find invoices those declarations already list.
            var decIds = _declaration400DAL.GetAll().Where(e => e.CustomerID == CustomerId && e.LKDLieu == LKDLieu && (e.LHHoa == 1 || e.LHHoa == 2) && e.Status == 0).Select(e => e.ID).Distinct().ToArray();
            // Each product row stores its invoice ids as one comma-separated string, so duplicate
            // strings are dropped before splitting.
            var usedInvoices = _declaration400ProductDAL.GetAll().Where(e => decIds.Contains(e.Declaration400Id) && e.InvoiceId != null && e.InvoiceId != "").Select(e => e.InvoiceId).Distinct().ToArray();
            List<long> invoiceIds = new List<long>();
            foreach (var used in usedInvoices)
            {
                // A value such as "12,15,12" yields 12 and 15; long.Parse throws a FormatException
                // on any piece that is not a plain integer, such as an empty piece from a trailing
                // comma.
                var used1 = used.Split(',').Select(long.Parse).Distinct().ToList();
                invoiceIds.AddRange(used1);
            }
            invoiceIds = invoiceIds.Distinct().ToList();

            if (NoticeId > 0)
            {
                // The invoice-number filter applies only when a single notice is requested and the
                // array has at least one entry.
                if (includeInvoiceNumber != null && includeInvoiceNumber.Count() > 0)
                {
                    invoices = invoices.Where(e => includeInvoiceNumber.Contains(e.InvoiceNumber));
                }
            }
            // Candidate invoice ids after removing those already used; only lines of these
            // invoices are loaded below.
            var invoiceId = invoices.Where(e => !invoiceIds.Contains(e.Id)).Select(e => e.Id).ToArray();
            var invoiceAdjustedId = invoices.Where(e => e.Status == 3 && !invoiceIds.Contains(e.Id)).Select(e => e.IvoiceAdjustedId).ToArray();
            // This list still contains the used invoices, but the join with the loaded lines drops
            // them because none of their lines were fetched.
            var invoicesTmp = invoices.ToList();
            var detals = invoiceDetailDAL.GetAll().Where(e => invoiceId.Contains(e.IvoiceId)).ToList();
            // For InvoiceType 1 with one of these InvoiceTypeType values, the invoice-level Tax
            // replaces each line's Tax; a null InvoiceTypeType counts as 0 and keeps the line Tax.
            int[] generalTaxType = new int[] { 1, 3, 4, 5, 7, 9, 10, 11 }; //Thuế GTGT
            // Every row receives the same string of all candidate ids, for example "5,9", so the
            // grouped rows carry the full list rather than only their own invoices.
            string invId = String.Join(",", invoiceId);
            var details = (from inv in invoicesTmp
                           join detail in detals on inv.Id equals detail.IvoiceId
                           select new Declaration400DetailModel()
                           {
                               ProductCode = detail.ProductCode,
                               ProductName = detail.ProductName,
                               Unit = detail.Unit,
                               Tax = inv.InvoiceType == 1 && generalTaxType.Contains(inv.InvoiceTypeType ?? 0) ? inv.Tax : detail.Tax,
                               Number = detail.Number,
                               TotalMoney = detail.TotalMoney,
                               strInvoiceId = invId,
                               Status = inv.Status,
                               InvoiceID = inv.Id,
                               IvoiceAdjustedId = inv.IvoiceAdjustedId,
                               NoticeissuedId = inv.NoticeissuedId,
                               InvoiceDate = inv.DateofInvoice,
                               MoneyCode = inv.MoneyCode,
                               TaxValue = inv.TaxValue,
                           }).ToList();
            var data = new List<Declaration400DetailModel>();
            var editData = new List<Declaration400DetailModel>();
            // Grouping by ProductCode starts as soon as one line has a code; lines without a code
            // are then grouped by name.
            if (details.Any(e => !String.IsNullOrEmpty(e.ProductCode)))
            {
                // Tax is part of the key, so one product sold at 5 and at 10 yields two rows; the
                // first line of each group supplies Unit, MoneyCode and TaxValue.
                editData = details.Where(e => e.Status == 2).GroupBy(e => new { e.ProductCode, ProductName = String.IsNullOrEmpty(e.ProductCode) ? e.ProductName : null, e.Tax })
                        .Select(ee => new Declaration400DetailModel
                        {
                            ProductCode = ee.First().ProductCode,
                            ProductName = ee.First().ProductName,
                            Unit = ee.First().Unit,
                            Number = ee.Sum(p => p.Number),
                            TotalMoneyNoTax = ee.Sum(o => o.TotalMoney),
                            Tax = ee.First().Tax,
                            strInvoiceId = ee.First().strInvoiceId,
                            MoneyCode = ee.First().MoneyCode,
                            TaxValue = ee.First().TaxValue
                        }).ToList();
            }
            else
            {
                // With no product codes at all, lines are grouped by name and tax only.
                editData = details.Where(e => e.Status == 2).GroupBy(e => new { e.ProductName, e.Tax })
                        .Select(ee => new Declaration400DetailModel
                        {
                            ProductCode = ee.First().ProductCode,
                            ProductName = ee.First().ProductName,
                            Unit = ee.First().Unit,
                            Number = ee.Sum(p => p.Number),
                            TotalMoneyNoTax = ee.Sum(o => o.TotalMoney),
                            Tax = ee.First().Tax,
                            strInvoiceId = ee.First().strInvoiceId,
                            MoneyCode = ee.First().MoneyCode,
                            TaxValue = ee.First().TaxValue
                        }).ToList();
            }
            // Adjustment lines are grouped separately because each must be tagged with the period
            // of the invoice it adjusts.
            var adjDetail = details.Where(e => e.Status == 3).ToList();
            if (adjDetail.Count > 0)
            {
                foreach (var obj in adjDetail)
                {
                    // The adjusted id is matched as a whole entry of the stored comma-separated id
                    // list; the first row found decides the original period.
                    var dec400ProductAdj = _declaration400ProductDAL.GetAll().FirstOrDefault(e => obj.IvoiceAdjustedId != null && ("," + e.InvoiceId + ",").Contains("," + obj.IvoiceAdjustedId.ToString() + ","));
                    if (dec400ProductAdj != null)
                    {
                        // When an earlier declaration already lists the adjusted invoice, that
                        // declaration's KDLieu and LKDLieu become the original period.
                        var dec400Id = dec400ProductAdj.Declaration400Id;
                        var dec400 = _declaration400DAL.GetAll().FirstOrDefault(e => e.CustomerID == CustomerId && e.ID == dec400Id);
                        if (dec400 != null)
                        {
                            obj.KDLDChinh = dec400.KDLieu;
                            obj.LKDLDChinh = dec400.LKDLieu;
                        }
                    }
                    else
                    {
                        // Otherwise the period is rebuilt from the notice's LKDLieu and the
                        // adjusted invoice's date; if either record is missing, both fields stay
                        // unset.
                        var notice = noticeDAL.GetAll().FirstOrDefault(e => e.CustomerId == CustomerId && e.Id == obj.NoticeissuedId);
                        var invoice = invoiceDAL.GetAll().FirstOrDefault(e => e.CustomerID == CustomerId && e.Id == obj.IvoiceAdjustedId);
                        if (notice != null && invoice != null)
                        {
                            obj.LKDLDChinh = notice.LKDLieu;
                            if (obj.LKDLDChinh == "N")
                            {
                                // "N" gives the full day, "T" the month and year, and "Q" a
                                // quarter number.
                                obj.KDLDChinh = String.Format("{0:dd/MM/yyyy}", invoice.DateofInvoice);
                            }
                            else if (obj.LKDLDChinh == "T")
                            {
                                obj.KDLDChinh = String.Format("{0:MM/yyyy}", invoice.DateofInvoice);
                            }
                            else if (obj.LKDLDChinh == "Q")
                            {
                                // For month 8, the third range matches and the result is "03/"
                                // followed by the year; a LKDLieu outside these three codes leaves
                                // KDLDChinh unset.
                                int month = int.Parse(String.Format("{0:MM}", invoice.DateofInvoice));
                                int year = int.Parse(String.Format("{0:yyyy}", invoice.DateofInvoice));
                                if (1 <= month && month <= 3)
                                    obj.KDLDChinh = String.Format("{0}{1}/{2}", 0, 1, year);
                                else if (4 <= month && month <= 6)
                                    obj.KDLDChinh = String.Format("{0}{1}/{2}", 0, 2, year);
                                else if (7 <= month && month <= 9)
                                    obj.KDLDChinh = String.Format("{0}{1}/{2}", 0, 3, year);
                                else if (10 <= month && month <= 12)
                                    obj.KDLDChinh = String.Format("{0}{1}/{2}", 0, 4, year);
                            }
                        }
                    }
                }

                // Adjustment rows are keyed by name, original period and tax but not product code,
                // so lines of one product from different periods stay apart.
                var newData = adjDetail.GroupBy(e => new { e.ProductName, e.KDLDChinh, e.Tax })
                        .Select(ee => new Declaration400DetailModel
                        {
                            ProductCode = ee.First().ProductCode,
                            ProductName = ee.First().ProductName,
                            Unit = ee.First().Unit,
                            Number = ee.Sum(p => p.Number),
                            TotalMoneyNoTax = ee.Sum(o => o.TotalMoney),
                            Tax = ee.First().Tax,
                            strInvoiceId = ee.First().strInvoiceId,
                            KDLDChinh = ee.First().KDLDChinh,
                            LKDLDChinh = ee.First().LKDLDChinh,
                            MoneyCode = ee.First().MoneyCode,
                            TaxValue = ee.First().TaxValue,
                        }).ToList();
                // Adjustment rows are added before ordinary rows, which decides their Index order.
                data.AddRange(newData);
            }

            data.AddRange(editData);
            foreach (var obj in data)
            {
                // Any Tax above -5 and below 1 gives zero tax; -5 takes the rate from TaxValue;
                // every other value is used directly as a percentage.
                if (obj.Tax < 1 && obj.Tax > -5)
                {
                    obj.AmountTax = 0;
                }
                else if (obj.Tax != -5)
                {
                    // For example, TotalMoneyNoTax 200 with Tax 10 gives AmountTax 20 and
                    // TotalMoney 220.
                    obj.AmountTax = (obj.TotalMoneyNoTax * (CGlobal.ToDecimal(obj.Tax) / 100));
                }
                else
                {
                    obj.AmountTax = (obj.TotalMoneyNoTax * (CGlobal.ToDecimal(obj.TaxValue) / 100));
                }
                // TotalMoney is recomputed here from the grouped net sum, overwriting the per-line
                // total copied by the join.
                obj.TotalMoney = obj.AmountTax + obj.TotalMoneyNoTax;
            }
            int index = 1;
            // Index numbers rows from 1 in list order, so adjustment rows come first.
            data = data.Select(e =>
            {
                e.Index = index;
                index++;
                return e;
            }).ToList();
            return data;
        }

        public int InsertDeclaration300TT32(Declaration300Model model)
        {
            try
            {
                // Only these fields are copied from the model; Status is always set to 0
                // regardless of input.
                Einvoince.DAL.Declaration300 md = new Einvoince.DAL.Declaration300();
                md.TNNT = model.TNNT;
                md.MST = model.MST;
                md.CreateBy = model.CreateBy;
                md.CreateDate = model.CreateDate;
                md.Loai = model.Loai;
                md.So = model.So;
                md.DDanh = model.DDanh;
                md.NTBao = model.NTBao;
                md.CustomerID = model.CustomerID;
                md.Status = 0;
                _declaration300DAL.Add(md);
                SaveChanges();
                // The ID is read from the entity after SaveChanges, so callers receive the stored
                // record's key.
                return md.ID;
            }
            catch (Exception ex)
            {
                // Any failure in building or saving is passed to CatchError and reported to the
                // caller only as a return value of 0.
                CatchError(ex);
                return 0;
            }
        }
    }
}
