/*
 * Builds invoice report rows for one customer from the invoice table, narrowed by optional
 * template code, symbol, date range and branch. The two list reports share one pipeline: load
 * matching invoices into ReportInvoice2Model rows, refresh each row's StatusHD through
 * InvoiceBLL.GetInvoiceMessage, optionally keep a single status, copy surcharge data for one
 * invoice type, attach a text label for the status, drop symbols starting with "6", and sort by
 * day and number. The detail report then expands each invoice into one row per detail line through
 * an in-memory join. The date-based status report is a lighter query that returns only guide id,
 * guide code and status.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using System.Data.Entity.Core;
using System.Data.Entity;
using System.Linq.Expressions;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// Báo cáo theo doi trang thai phat hanh theo ngay
        /// </summary>
        /// <param name="fd"></param>
        /// <param name="td"></param>
        /// <param name="customerId"></param>
        /// <param name="BranchId"></param>
        /// <returns></returns>
        public List<InvoiceStatusReportModel> GetInvoiceStatusByDate(DateTime fd, DateTime td, int customerId,int BranchId)
        {
            var result = new List<InvoiceStatusReportModel>();
            // Both date bounds are inclusive and compared as full DateTime values. If
            // DateofInvoice carries a time of day, a td at midnight leaves out the later part of
            // that last day.
            var invoice = invoiceDAL.GetAll().Where(e => e.DateofInvoice >= fd && e.DateofInvoice <= td && e.CustomerID == customerId);

            // A BranchId of zero or below means no branch filter, so every branch of the customer
            // is returned.
            if (BranchId > 0)
            {
                invoice = invoice.Where(e => e.BranchId == BranchId);
            }

            // Only three fields are projected. The query, including any branch filter, runs when
            // ToList is called.
            return invoice.Select(e => new InvoiceStatusReportModel
            {
                GuideId = e.GuideId,
                GuideCode = e.GuideCode,
                Status = e.Status
            }).ToList();
        }

        /// <summary>
        /// Bao cao tong hop hoa don
        /// </summary>
        /// <param name="TemptCode"></param>
        /// <param name="symbol"></param>
        /// <param name="FromDate"></param>
        /// <param name="Todate"></param>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        public List<ReportInvoice2Model> GetListInvoiceReport(string TemptCode, string symbol, int Status, DateTime? FromDate, DateTime? Todate, int CustomerId, int BranchId = 0)
        {
            // The customer filter is always applied. Each optional filter below is chained with
            // another Where, so all active filters combine with AND.
            var query = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol);
            }
            if (!string.IsNullOrEmpty(TemptCode))
            {
                query = query.Where(e => e.TemptCode == TemptCode);
            }
            // A null FromDate or Todate leaves that end of the range open. When both are null,
            // every invoice of the customer is included.
            if (FromDate != null)
            {
                query = query.Where(e => e.DateofInvoice >= FromDate);
            }
            if (Todate != null)
            {
                query = query.Where(e => e.DateofInvoice <= Todate);
            }
            // The default BranchId of 0 keeps invoices from all branches.
            if (BranchId > 0)
            {
                query = query.Where(e => e.BranchId == BranchId);
            }
            var user = userDAL.GetAll().Where(e => e.CustomerId == CustomerId);//Lay thong tin customser
            var tpt = cusInvoiceTemptDAL.GetAll();
            // The combined query runs here. A null InvoiceType maps to Type 1 but to InvoiceType
            // 0, so such a row shows Type 1 while never matching the InvoiceType == 1 checks
            // below. UserName is taken from CreateByName.
            var data = query.Select(invoice => new ReportInvoice2Model
                        {
                            TemptCode = invoice.TemptCode,
                            Symbol = invoice.Symbol,
                            InvoiceNumber = invoice.InvoiceNumber,
                            Id = invoice.Id,
                            DateofInvoice = invoice.DateofInvoice,
                            CompanyTaxcode = invoice.CompanyTaxcode,
                            Status = invoice.Status,
                            UserName = invoice.CreateByName,
                            TotalMoneyNoTax = invoice.TotalMoneyNoTax,
                            MoneyTax = invoice.MoneyTax,
                            TotalMoney = invoice.TotalMoney,
                            CompanyName = invoice.CompanyName,
                            CompanyAdd = invoice.CompanyAdd,
                            PaymentTerm = invoice.PaymentTerm,
                            OtherCharges = invoice.OtherCharges,
                            OtherTax = invoice.OtherTax,
                            Tax = invoice.Tax,
                            ContractName = invoice.ContractName,
                            ContentInvoiceDelete = invoice.ContentInvoiceDelete,
                            Type = invoice.InvoiceType != null ? invoice.InvoiceType.Value : 1,
                            ServiceCharge = invoice.ServiceCharge,
                            ServiceTax = invoice.ServiceTax,
                            ServiceAmountTax = invoice.ServiceAmountTax,
                            TotalServiceAmount = invoice.TotalServiceAmount,
                            TotalAmount = invoice.TotalAmount,
                            InvoiceType = invoice.InvoiceType != null ? invoice.InvoiceType.Value : 0,
                            InvoiceTypeType = invoice.InvoiceTypeType != null ? invoice.InvoiceTypeType.Value : 0,
                            StatusHD = invoice.StatusHD,
                        }).ToList();
            if (data != null)
            {
                //// lay lai trang thai HD khi chua gui CQT
                data = data.Select(invoice =>
                {
                    // Only rows with a stored StatusHD above 0 are looked up. When
                    // GetInvoiceMessage returns null, the stored value stays, so rows at 0 keep 0.
                    if (invoice.StatusHD > 0)
                    {
                        // A new InvoiceBLL is created and queried once per qualifying row. For
                        // example, 100 rows with StatusHD above 0 lead to 100 separate message
                        // lookups.
                        InvoiceBLL invBll = new InvoiceBLL("");
                        var mess = invBll.GetInvoiceMessage(invoice.Id);
                        invoice.StatusHD = mess != null ? mess.StatusHD : invoice.StatusHD;
                    }
                    return invoice;
                }).ToList();
                // The status filter runs after the refresh, so it compares against the looked-up
                // status rather than the stored one. A negative Status, such as -1, keeps every
                // row, while 3 keeps only rows whose refreshed StatusHD is 3.
                if (Status >= 0)
                {
                    data = data.Where(item => item.StatusHD == Status).ToList();
                }
                // The surcharge lookup runs only when at least one row has InvoiceType 1 and
                // InvoiceTypeType 5. This skips the extra query otherwise.
                if (data.Any(e => e.InvoiceType == 1 && e.InvoiceTypeType == 5))
                {
                    long[] invoiceIds = data.Where(e => e.InvoiceType == 1 && e.InvoiceTypeType == 5).Select(e => e.Id).ToArray();
                    // tblInvoiceMost records are matched on the same Id as the invoice, and only
                    // records with Status 1 or 5 are fetched. The ids are sent as a Contains list
                    // over the collected array.
                    List<tblInvoiceMost> mosts = invoiceMostDAL.GetAll().Where(e => invoiceIds.Contains(e.Id) && (e.Status == 1 || e.Status == 5))
                        .ToList();
                    var result = data.Select(e =>
                    {
                        // A row with no fetched record, including every row of another type, gets
                        // no surcharge fields or ServiceDate from this step.
                        var invoiceMost = mosts.FirstOrDefault(m => m.Id == e.Id);
                        if (invoiceMost != null)
                        {
                            e.SurchargeFee = invoiceMost.SurchargeFee;
                            e.SurchargeAmountTax = invoiceMost.SurchargeAmountTax;
                            e.SurchargeTotal = invoiceMost.SurchargeTotal;
                            e.SurchargeTax = invoiceMost.SurchargeTax;
                            e.ServiceDate = invoiceMost.ServiceDate;
                        }
                        return e;
                    }).ToList();
                }
                // After labelling, rows whose symbol starts with "6" are removed. The rest are
                // ordered by the calendar day of DateofInvoice, then by InvoiceNumber, so invoices
                // from the same day sort by number whatever their time of day.
                return data.Select(invoice =>
                {
                    // Maps the refreshed StatusHD to a Vietnamese label: 0 not signed, 1 signed, 2
                    // sent, 3 valid, 4 invalid. Any other value gets an empty string.
                    switch (invoice.StatusHD)
                    {
                        case 0:
                            invoice.strStatusHD = "Chưa ký";
                            break;
                        case 1:
                            invoice.strStatusHD = "Đã ký";
                            break;
                        case 2:
                            invoice.strStatusHD = "Đã gửi";
                            break;
                        case 3:
                            invoice.strStatusHD = "Hợp lệ";
                            break;
                        case 4:
                            invoice.strStatusHD = "Không hợp lệ";
                            break;
                        default:
                            invoice.strStatusHD = string.Empty;
                            break;
                    }
                    return invoice;
                })
                .Where(item => item.Symbol.Substring(0, 1) != "6")
                .OrderBy(e => e.DateofInvoice.Date).ThenBy(e => e.InvoiceNumber).ToList();
            }
            return null;
        }

        /// <summary>
        /// Bao cao chi tiet hoa don
        /// </summary>
        /// <param name="TemptCode"></param>
        /// <param name="symbol"></param>
        /// <param name="Status"></param>
        /// <param name="FromDate"></param>
        /// <param name="Todate"></param>
        /// <param name="CustomerId"></param>
        /// <param name="BranchId"></param>
        /// <returns></returns>
        public List<ReportInvoice2Model> GetReportDetail2(string TemptCode, string symbol, int Status, DateTime? FromDate, DateTime? Todate, int CustomerId, int BranchId = 0)
        {
            // The filters are the same as in GetListInvoiceReport: the customer is required,
            // symbol, template code and the inclusive date bounds apply when given, and a BranchId
            // of 0 means all branches.
            var query = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol);
            }
            if (!string.IsNullOrEmpty(TemptCode))
            {
                query = query.Where(e => e.TemptCode == TemptCode);
            }
            if (FromDate != null)
            {
                query = query.Where(e => e.DateofInvoice >= FromDate);
            }
            if (Todate != null)
            {
                query = query.Where(e => e.DateofInvoice <= Todate);
            }
            if (BranchId > 0)
            {
                query = query.Where(e => e.BranchId == BranchId);
            }
            // Header fields are loaded with the same null defaults as the summary report: Type 1,
            // and InvoiceType and InvoiceTypeType 0.
            var data = query.Select(invoice => new ReportInvoice2Model
                        {
                            Id = invoice.Id,
                            TemptCode = invoice.TemptCode,
                            Symbol = invoice.Symbol,
                            InvoiceNumber = invoice.InvoiceNumber,
                            DateofInvoice = invoice.DateofInvoice,
                            CompanyTaxcode = invoice.CompanyTaxcode,
                            Status = invoice.Status,
                            UserName = invoice.CreateByName,
                            TotalMoneyNoTax = invoice.TotalMoneyNoTax,
                            MoneyTax = invoice.MoneyTax,
                            TotalMoney = invoice.TotalMoney,
                            CompanyName = invoice.CompanyName,
                            CompanyAdd = invoice.CompanyAdd,
                            PaymentTerm = invoice.PaymentTerm,
                            OtherCharges = invoice.OtherCharges,
                            OtherTax = invoice.OtherTax,
                            Tax = invoice.Tax,
                            ContractName = invoice.ContractName,
                            ContentInvoiceDelete = invoice.ContentInvoiceDelete,
                            Type = invoice.InvoiceType != null ? invoice.InvoiceType.Value : 1,
                            ServiceCharge = invoice.ServiceCharge,
                            ServiceTax = invoice.ServiceTax,
                            ServiceAmountTax = invoice.ServiceAmountTax,
                            TotalServiceAmount = invoice.TotalServiceAmount,
                            TotalAmount = invoice.TotalAmount,
                            InvoiceType = invoice.InvoiceType != null ? invoice.InvoiceType.Value : 0,
                            InvoiceTypeType = invoice.InvoiceTypeType != null ? invoice.InvoiceTypeType.Value : 0,
                            StatusHD = invoice.StatusHD,
                        }).ToList();
            if (data != null)
            {
                //// lay lai trang thai HD khi chua gui CQT
                data = data.Select(invoice =>
                {
                    // The status is refreshed per row through GetInvoiceMessage, with one
                    // InvoiceBLL and one lookup for each row above 0, keeping the stored value
                    // when no message is returned.
                    if (invoice.StatusHD > 0)
                    {
                        InvoiceBLL invBll = new InvoiceBLL("");
                        var mess = invBll.GetInvoiceMessage(invoice.Id);
                        invoice.StatusHD = mess != null ? mess.StatusHD : invoice.StatusHD;
                    }
                    return invoice;
                }).ToList();
                // The status filter is applied before the detail lines are fetched, so only lines
                // of the invoices that are kept are read.
                if (Status >= 0)
                {
                    data = data.Where(item => item.StatusHD == Status).ToList();
                }
                // Surcharge fields and ServiceDate are copied for InvoiceType 1 with
                // InvoiceTypeType 5 from tblInvoiceMost records with Status 1 or 5. The join below
                // then carries these fields onto each line row.
                if (data.Any(e => e.InvoiceType == 1 && e.InvoiceTypeType == 5))
                {
                    long[] invoiceIds = data.Where(e => e.InvoiceType == 1 && e.InvoiceTypeType == 5).Select(e => e.Id).ToArray();
                    List<tblInvoiceMost> mosts = invoiceMostDAL.GetAll().Where(e => invoiceIds.Contains(e.Id) && (e.Status == 1 || e.Status == 5))
                        .ToList();
                    var result = data.Select(e =>
                    {
                        var invoiceMost = mosts.FirstOrDefault(m => m.Id == e.Id);
                        if (invoiceMost != null)
                        {
                            e.SurchargeFee = invoiceMost.SurchargeFee;
                            e.SurchargeAmountTax = invoiceMost.SurchargeAmountTax;
                            e.SurchargeTotal = invoiceMost.SurchargeTotal;
                            e.SurchargeTax = invoiceMost.SurchargeTax;
                            e.ServiceDate = invoiceMost.ServiceDate;
                        }
                        return e;
                    }).ToList();
                }
                // The ids are collected after the status filter. If no invoice is left, the array
                // is empty, no detail lines match and the result is an empty list.
                long[] arrInvoiceId = data.Select(e => e.Id).ToArray();
                // Detail lines are linked to invoices through IvoiceId. The query is run in the
                // ToList call passed to the mapper.
                var invoiceDetail = invoiceDetailDAL.GetAll().Where(e => arrInvoiceId.Contains(e.IvoiceId));

                var invoices = data.ToList();
                // AutoMapper converts the entities to InvoiceDetailModel before the join. The join
                // is an inner join on invoice Id and IvoiceId, so an invoice without lines
                // disappears, and one with three lines yields three rows that repeat the same
                // header totals. The line's TotalMoney, Type and Tax go into the _Detail fields so
                // they do not overwrite the header values with the same names.
                var invoiceDetailsList = mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(invoiceDetail.ToList());

                // Get invoice detail IDs from the list
                var InvoicesIds = invoiceDetailsList.Select(e => e.Id).ToArray();

                // Join the invoice and invoice detail lists in memory
                return invoices.Join(invoiceDetailsList, invoice => invoice.Id, detail => detail.IvoiceId, (invoice, detail) => new ReportInvoice2Model
                        {
                            Id = invoice.Id,
                            TemptCode = invoice.TemptCode,
                            Symbol = invoice.Symbol,
                            InvoiceNumber = invoice.InvoiceNumber,
                            DateofInvoice = invoice.DateofInvoice,
                            CompanyTaxcode = invoice.CompanyTaxcode,
                            Status = invoice.Status,
                            UserName = invoice.UserName,
                            TotalMoneyNoTax = invoice.TotalMoneyNoTax,
                            MoneyTax = invoice.MoneyTax,
                            TotalMoney = invoice.TotalMoney,
                            CompanyName = invoice.CompanyName,
                            CompanyAdd = invoice.CompanyAdd,
                            PaymentTerm = invoice.PaymentTerm,
                            OtherCharges = invoice.OtherCharges,
                            OtherTax = invoice.OtherTax,
                            Tax = invoice.Tax,
                            ContractName = invoice.ContractName,
                            ContentInvoiceDelete = invoice.ContentInvoiceDelete,
                            Type = invoice.Type,
                            ServiceCharge = invoice.ServiceCharge,
                            ServiceTax = invoice.ServiceTax,
                            ServiceAmountTax = invoice.ServiceAmountTax,
                            TotalServiceAmount = invoice.TotalServiceAmount,
                            TotalAmount = invoice.TotalAmount,
                            InvoiceType = invoice.InvoiceType,
                            InvoiceTypeType = invoice.InvoiceTypeType,
                            SurchargeFee = invoice.SurchargeFee,
                            SurchargeAmountTax = invoice.SurchargeAmountTax,
                            SurchargeTotal = invoice.SurchargeTotal,
                            SurchargeTax = invoice.SurchargeTax,
                            ServiceDate = invoice.ServiceDate,
                            StatusHD = invoice.StatusHD,
                            CheckProduct = detail.CheckProduct,
                            ProductName = detail.ProductName,
                            Unit = detail.Unit,
                            Number = detail.Number,
                            Price = detail.Price,
                            TotalMoney_Detail = detail.TotalMoney,
                            Type_Detail = detail.Type,
                            DiscountAmount = detail.DiscountAmount,
                            Tax_Detail = detail.Tax,
                        })
                        .Select(invoice =>
                        {
                            // Labels are set on each joined line row with the same mapping as the
                            // summary report. Afterwards, symbols starting with "6" are dropped
                            // and rows are sorted by invoice day and then by number, keeping the
                            // lines of one invoice next to each other when the numbers differ.
                            switch (invoice.StatusHD)
                            {
                                case 0:
                                    invoice.strStatusHD = "Chưa ký";
                                    break;
                                case 1:
                                    invoice.strStatusHD = "Đã ký";
                                    break;
                                case 2:
                                    invoice.strStatusHD = "Đã gửi";
                                    break;
                                case 3:
                                    invoice.strStatusHD = "Hợp lệ";
                                    break;
                                case 4:
                                    invoice.strStatusHD = "Không hợp lệ";
                                    break;
                                default:
                                    invoice.strStatusHD = string.Empty;
                                    break;
                            }
                            return invoice;
                        })
                        .Where(item => item.Symbol.Substring(0, 1) != "6")
                        .OrderBy(e => e.DateofInvoice.Date).ThenBy(e => e.InvoiceNumber).ToList();
            }
            return null;
        }
    }
}
