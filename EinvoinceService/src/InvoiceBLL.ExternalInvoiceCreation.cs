/*
 * Stamps conversion dates on invoices, lists invoice templates for an admin view, and turns a
 * parsed XML invoice (HDon) into an ExternalInvoiceModel that it then stores.
 * ConvertExternalInvoiceModel maps the XML with the mapper and sums its service fees. It also
 * links the invoice to a related invoice, first inserting a draft placeholder through
 * InsertExternalInvoice when no match is stored, and maps the line items. InsertExternalInvoice
 * copies the model and its details onto new entities, saves them and returns the new Id. All
 * methods share the class's DAL objects, SaveChanges and Now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Service.Mapping;
using System.Transactions;
using Einvoince.Domain.XML.TT78.HDon;
using HDon = Einvoince.Domain.XML.TT78.HDon.HDon;
using System.Xml.Serialization;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        public void UpdateConvertDate(InvoiceModel model)
        {
            // Matching on both Id and CustomerID means an invoice of another customer is never
            // changed; when nothing matches the method returns without saving and leaves
            // model.ConvertDate untouched.
            var entity = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == model.Id && e.CustomerID == model.CustomerID);
            if (entity != null)
            {
                entity.ConvertDate = Now;
                entity.ModifiedDate = Now;
                entity.ModifiedBy = model.ModifiedBy;
                invoiceDAL.Update(entity);
                SaveChanges();
                // Copies the stored date back onto the caller's model so the caller sees it
                // without reloading the invoice.
                model.ConvertDate = entity.ConvertDate;
            }
        }

        /// <summary>
        /// Each filter applies only when its argument is set: a cusivoiceTemptId or status of 0 or
        /// less, or a null invoiceCQT, leaves that column unfiltered. The result is an IQueryable,
        /// so nothing runs until the caller enumerates it, and paging added by the caller becomes
        /// part of the same query.
        /// </summary>
        public IQueryable<InvoiceTemptModel> GetSampleForAdmin(int cusivoiceTemptId = 0, int status = 0, bool? invoiceCQT = null)
        {
            var table = invoiceTemptDAL.GetAll();
            if (invoiceCQT != null) { table = table.Where(e => e.CQT == invoiceCQT); }
            if (cusivoiceTemptId > 0) { table = table.Where(e => e.CusivoiceTemptId == cusivoiceTemptId); }
            if (status > 0) { table = table.Where(e => e.Status == status); }

            return table.Select(sample => new InvoiceTemptModel
            {
                Id = sample.Id,
                CustomerID = sample.CustomerID,
                AccBank = sample.AccBank,
                Address = sample.Address,
                Bank = sample.Bank,
                BranchAdd = sample.BranchAdd,
                BranchName = sample.BranchName,
                BranchTaxcode = sample.BranchTaxcode,
                CreateBy = sample.CreateBy,
                CreateDate = sample.CreateDate,
                CusivoiceTemptId = sample.CusivoiceTemptId,
                Email = sample.Email,
                Fax = sample.Fax,
                Img = sample.Img,
                img2 = sample.img2,
                img3 = sample.img3,
                InvoiceIdChange = sample.InvoiceIdChange,
                ModifiedBy = sample.ModifiedBy,
                ModifiedDate = sample.ModifiedDate,
                Name = sample.Name,
                PhoneNumber = sample.PhoneNumber,
                Status = sample.Status,
                Symbol = sample.Symbol,
                Taxcode = sample.Taxcode,
                TemptCode = sample.TemptCode,
                type = sample.type,
                Website = sample.Website,
                BranchId = sample.BranchId,
                LayoutName = sample.LayoutName,
                CQT = sample.CQT,
                CMTMTTien = sample.CMTMTTien,
                ExcludeSign = sample.ExcludeSign
            });
        }

        public ExternalInvoiceModel ConvertExternalInvoiceModel(HDon model, int customerId, DateTime? signingTime, string invoiceUrl, int? status, int? statusHD = null)
        {
            ExternalInvoiceModel externalInvoiceModel = new ExternalInvoiceModel();
            // The mapper's result replaces the empty instance created above, so only fields set
            // after this line are certain to hold these values.
            externalInvoiceModel = mapper.Map<HDon, ExternalInvoiceModel>(model);
            externalInvoiceModel.CustomerID = customerId;
            externalInvoiceModel.DateImport = Now;
            externalInvoiceModel.SignedDate = signingTime;
            externalInvoiceModel.InvoiceUrl = invoiceUrl;
            externalInvoiceModel.Status = status;
            if (invoiceUrl.ToLower().Contains("hoadondientu.gdt.gov.vn"))
                externalInvoiceModel.StatusHD = 3;
            else
                externalInvoiceModel.StatusHD = statusHD;
            externalInvoiceModel.IsDraft = 0;

            #region Tinh tong tien dich vu
            externalInvoiceModel.TotalServiceAmount = 0;
            // With no fee list the total stays 0.
            if (model.DLHDon.NDHDon.TToan.DSLPhi != null)
            {
                foreach (var itemLP in model.DLHDon.NDHDon.TToan.DSLPhi.LPhi)
                {
                    decimal constTphi = 0;
                    // TPhi is text parsed with the current culture, and values that fail to parse
                    // are skipped without error; fees "1000", "abc" and "500" give a total of
                    // 1500.
                    if (decimal.TryParse(itemLP.TPhi, out constTphi))
                    {
                        externalInvoiceModel.TotalServiceAmount += constTphi;
                    }
                }
            }
            #endregion
            if (model.DLHDon.TTChung.TTHDLQuan != null)
            {
                Einvoince.Domain.XML.TT78.HDon.TTHDLQuan ttDetail = model.DLHDon.TTChung.TTHDLQuan;
                // The related invoice is looked up only when its template code is non-empty; a
                // null or empty code leaves RelatedInvoiceId as the mapper set it.
                if (ttDetail.KHMSHDCLQuan != null && ttDetail.KHMSHDCLQuan != "")
                {
                    string relatedInvoiceTemptCode = ttDetail.KHMSHDCLQuan;
                    string relatedInvoiceSymbol = ttDetail.KHHDHDCLQuan;
                    // SHDCLQuan must be an integer string, since int.Parse throws on null or
                    // non-numeric text and aborts the whole conversion.
                    int relatedInvoiceNumber = int.Parse(ttDetail.SHDCLQuan);
                    // The match uses the seller tax code, template code, symbol and number but not
                    // CustomerID, so an invoice imported by another customer can become the
                    // related one; if several match, the first returned is used.
                    var firstData = externalInvoiceDAL.GetAll().Where(
                        e => e.SellerTaxCode == externalInvoiceModel.SellerTaxCode
                            && e.TemptCode == relatedInvoiceTemptCode
                            && e.Symbol == relatedInvoiceSymbol
                            && e.InvoiceNumber == relatedInvoiceNumber
                        ).FirstOrDefault();
                    if (firstData != null)
                    {
                        externalInvoiceModel.RelatedInvoiceId = firstData.Id;
                    }
                    else
                    {
                        // The placeholder carries only the identifying fields and IsDraft = 1.
                        // InsertExternalInvoice saves it at once, so it stays in the store even if
                        // the converted invoice is never inserted.
                        var tmp = new ExternalInvoiceModel();
                        tmp.CustomerID = externalInvoiceModel.CustomerID;
                        tmp.TemptCode = relatedInvoiceTemptCode;
                        tmp.Symbol = relatedInvoiceSymbol;
                        tmp.InvoiceNumber = relatedInvoiceNumber;
                        tmp.SellerTaxCode = externalInvoiceModel.SellerTaxCode;
                        tmp.IsDraft = 1;
                        int relatedInvoiceId = InsertExternalInvoice(tmp);
                        externalInvoiceModel.RelatedInvoiceId = relatedInvoiceId;
                    }
                }
            }

            // DSHHDVu and its HHDVu list must be present, because Count is read directly. With
            // zero items, Details keeps whatever the mapper gave it.
            if (model.DLHDon.NDHDon.DSHHDVu.HHDVu.Count > 0)
            {
                externalInvoiceModel.Details = mapper.Map<List<HHDVu>, List<ExternalInvoiceDetailModel>>(model.DLHDon.NDHDon.DSHHDVu.HHDVu);
            }
            return externalInvoiceModel;
        }

        /// <summary>
        /// Copies the model field by field instead of using the mapper, so a new column on
        /// ExternalInvoice is only stored if it is also added here.
        /// </summary>
        public int InsertExternalInvoice(ExternalInvoiceModel modal)
        {
            var externalInvoice = new ExternalInvoice();
            externalInvoice.TemptCode = modal.TemptCode;
            externalInvoice.Symbol = modal.Symbol;
            externalInvoice.InvoiceNumber = modal.InvoiceNumber;
            externalInvoice.DateofInvoice = modal.DateofInvoice;
            externalInvoice.SellerCompanyName = modal.SellerCompanyName;
            externalInvoice.SellerTaxCode = modal.SellerTaxCode;
            externalInvoice.SellerCompanyAddress = modal.SellerCompanyAddress;
            externalInvoice.ContractName = modal.ContractName;
            externalInvoice.CompanyName = modal.CompanyName;
            externalInvoice.CompanyTaxcode = modal.CompanyTaxcode;
            externalInvoice.CompanyAdd = modal.CompanyAdd;
            externalInvoice.PaymentTerm = modal.PaymentTerm;
            externalInvoice.MoneyCode = modal.MoneyCode;
            externalInvoice.ExchangeRate = modal.ExchangeRate;
            externalInvoice.TotalMoneyNoTax = modal.TotalMoneyNoTax;
            externalInvoice.MoneyTax = modal.MoneyTax;
            externalInvoice.TotalMoneyDiscount = modal.TotalMoneyDiscount;
            externalInvoice.TotalMoneyAfterDiscount = modal.TotalMoneyAfterDiscount;
            externalInvoice.TotalMoney = modal.TotalMoney;
            externalInvoice.TextTotalMoney = modal.TextTotalMoney;
            externalInvoice.CustomerID = modal.CustomerID;
            externalInvoice.FileName = modal.FileName;
            externalInvoice.SignedDate = modal.SignedDate;
            externalInvoice.Signature = modal.Signature;
            externalInvoice.InvoiceUrl = modal.InvoiceUrl;
            externalInvoice.InvoiceCode = modal.InvoiceCode;
            externalInvoice.Note = modal.Note;
            externalInvoice.InvoiceType = modal.InvoiceType;
            externalInvoice.DateImport = modal.DateImport;
            externalInvoice.StatusHD = modal.StatusHD;
            externalInvoice.Status = modal.Status;
            externalInvoice.TotalServiceAmount = modal.TotalServiceAmount;
            externalInvoice.RelatedInvoiceId = modal.RelatedInvoiceId;
            externalInvoice.IsDraft = modal.IsDraft;
            externalInvoice.SignXmlFile = modal.SignXmlFile;
            externalInvoice.SyncActionId = modal.SyncActionId;
            externalInvoice.TaxID = modal.TaxID;

            List<ExternalInvoiceDetail> listExternalInvoiceDetail = new List<ExternalInvoiceDetail>();
            // modal.Details must not be null; each item becomes one detail row.
            foreach (ExternalInvoiceDetailModel item in modal.Details)
            {
                ExternalInvoiceDetail externalInvoiceDetail = new ExternalInvoiceDetail();
                externalInvoiceDetail.ProductCode = item.ProductCode;
                externalInvoiceDetail.ProductName = item.ProductName;
                externalInvoiceDetail.Unit = item.Unit;
                externalInvoiceDetail.Number = item.Number;
                externalInvoiceDetail.Price = item.Price;
                externalInvoiceDetail.Discount = item.Discount;
                externalInvoiceDetail.TotalMoney = item.TotalMoney;
                externalInvoiceDetail.Tax = item.Tax;
                externalInvoiceDetail.AmountTax = item.AmountTax;
                externalInvoiceDetail.TotalMoneyAfterTax = item.TotalMoneyAfterTax;
                externalInvoiceDetail.Type = item.Type;
                listExternalInvoiceDetail.Add(externalInvoiceDetail);
            }
            // The details are attached to the header's collection, so the single Add and
            // SaveChanges below store them together with the header.
            externalInvoice.ExternalInvoiceDetail = listExternalInvoiceDetail;
            externalInvoiceDAL.Add(externalInvoice);
            SaveChanges();
            // Id is read after SaveChanges, so the value returned is the one set by the save;
            // ConvertExternalInvoiceModel uses it as RelatedInvoiceId.
            return externalInvoice.Id;
        }
    }
}
