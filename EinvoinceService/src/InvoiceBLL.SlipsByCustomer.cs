/*
 * Builds a deferred query over invoices, narrowed by customer and by a set of status codes when
 * those arguments are given. Each row is projected into a flat model that joins the invoice's own
 * columns with those of its optional linked tblInvoiceXKKVCBN record. The query is composed step
 * by step and returned as an IQueryable, so nothing is read until the caller enumerates it, and
 * the caller can add paging or sorting first.
 */
using System;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Collections.Generic;
using System.Linq;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// A customerId of 0 and a null or empty status mean no filter on that field, so calling
        /// with defaults yields every invoice from GetAll.
        /// </summary>
        public IQueryable<InvoiceXKKVCBNModel> GetInvoiceXKKVCNBByCustomer(long customerId = 0, string status = "", int branchId = 0)
        {
            // Each Where below is composed onto this query, so the customer and status filters
            // combine with AND when both are given.
            var query = invoiceDAL.GetAll();
            if (customerId != 0)
            {
                query = query.Where(e => e.CustomerID == customerId);
            }
            // The status string is read as positional flags rather than as a single code.
            if (!string.IsNullOrEmpty(status))
            {
                var listStatus = new List<int>();
                // Only the first six characters are examined, so status codes above 6 cannot be
                // selected and extra characters are ignored; a shorter string simply checks fewer
                // positions.
                for (int i = 0; i < 6 && i < status.Length; i++)
                {
                    if (status[i] == '1')
                    {
                        // Position i maps to code i + 1, so "101001" selects codes 1, 3 and 6, and
                        // "010" selects only code 2.
                        listStatus.Add(i + 1);
                    }
                }
                // This filter is applied even when no character was '1'; with an empty listStatus,
                // Contains matches nothing, so a non-empty status such as "000" returns no
                // invoices rather than all of them.
                query = query.Where(e => listStatus.Contains(e.Status));
            }
            // ConvertDate is set to the current time and IsConvert to 0 rather than read from the
            // row. When an invoice has no linked tblInvoiceXKKVCBN record, its text fields become
            // empty strings and its date fields become null, so consumers see blanks instead of a
            // failed access on a missing record.
            return query.Select(e => new InvoiceXKKVCBNModel
            {
                Id = e.Id,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Status = e.Status,
                TotalMoney = e.TotalMoney,
                AdjustedDate = e.AdjustedDate,
                ChangeDate = e.ChangeDate,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContentInvoiceDelete = e.ContentInvoiceDelete,
                ContractName = e.ContractName,
                ConvertDate = DateTime.Now,
                DateofInvoice = e.DateofInvoice,
                DateofSign = e.DateofSign,
                Email = e.Email,
                ExchangeRate = e.ExchangeRate,
                Fax = e.Fax,
                GuideId = e.GuideId,
                InvoiceNumber = e.InvoiceNumber,
                IsAdjusted = e.IsAdjusted,
                IsChange = e.IsChange,
                IsConvert = 0,
                IvoiceAdjustedId = e.IvoiceAdjustedId,
                IvoiceUrl = e.IvoiceUrl,
                MoneyCode = e.MoneyCode,
                NoticeissuedId = e.NoticeissuedId,
                Phone = e.Phone,
                SignBuyDate = e.SignBuyDate,
                SignXmlFile = e.SignXmlFile,
                TextTotalMoney = e.TextTotalMoney,
                TotalMoneyNoTax = e.TotalMoneyNoTax,
                UrlAdjustedInvoice = e.UrlAdjustedInvoice,
                UrlInvoiceDelete = e.UrlInvoiceDelete,
                Discount = e.Discount,
                TotalMoneyAfterDiscount = e.TotalMoneyAfterDiscount,
                TemptCode = e.TemptCode,
                SellerAccBank = e.SellerAccBank,
                SellerBranchAdd = e.SellerBranchAdd,
                SellerBranchTaxcode = e.SellerBranchTaxcode,
                SellerBank = e.SellerBank,
                SellerBranchName = e.SellerBranchName,
                SellerCompanyAddress = e.SellerCompanyAddress,
                SellerCompanyName = e.SellerCompanyName,
                SellerEmail = e.SellerEmail,
                SellerFax = e.SellerFax,
                SellerName = e.SellerName,
                SellerPhoneNumber = e.SellerPhoneNumber,
                SellerTaxCode = e.SellerTaxCode,
                SellerWebsite = e.SellerWebsite,
                Img = e.Img,
                Img2 = e.Img2,
                Img3 = e.Img3,

                ContractNo = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.ContractNo : "",
                DateofExport = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.DateofExport : null,
                DateofImport = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.DateofImport : null,
                ManeuverAbout = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.ManeuverAbout : "",
                ManeuverCommandDate = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.ManeuverCommandDate : null,
                ManeuverCommandDepartment = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.ManeuverCommandDepartment : "",
                ManeuverCommandNo = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.ManeuverCommandNo : "",
                ModesofTransport = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.ModesofTransport : "",
                PlaceofExport = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.PlaceofExport : "",
                PlaceofImport = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.PlaceofImport : "",
                Supplier = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.Supplier : "",
                TransporterName = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.TransporterName : "",
                Type = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.Type : "",
                ContractName1 = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.ContractName1 : "",
                ContractName2 = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.ContractName2 : "",
                ContractName11 = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.ContractName11 : string.Empty,
                ContractName21 = e.tblInvoiceXKKVCBN != null ? e.tblInvoiceXKKVCBN.ContractName21 : string.Empty,
                InvoiceCode = e.InvoiceCode
            });
        }
    }
}
