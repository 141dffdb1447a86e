/*
 * Manages invoice templates and the change records attached to them, and also lists invoices and
 * builds invoice codes, as part of InvoiceBLL. Templates are looked up by customer, and also by
 * branch when a branch id above zero is given. History rows are scoped the same way through their
 * tblIvoiceTempt navigation. A change record is created or edited by ChangeInfoInvoiceSample, and
 * ApproveChangeSampleInfo then swaps its values with the template's and moves it from status 1 to
 * status 2. Each write method stages its changes through the DAL objects and commits them with one
 * SaveChanges call at its end.
 */
using System;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Library;
namespace Einvoince.Service
{
   public partial class InvoiceBLL:BLLBase
    {
        /// <summary>
        /// Thay đổi trạng thái hóa đơn mẫu
        /// </summary>
        /// <param name="taxcode">Mã số thuế</param>
        /// <param name="mauso">Mẫu số hóa đơn</param>
        /// <param name="statusBefore">Trạng thái cận trước</param>
        /// <param name="statusAfter">Trạng thái mới</param>
        /// <param name="userId">ID người dùng</param>
        /// <param name="reason">Lý do</param>
        public string ChangeInvoiceTemptStatus(string taxcode,string mauso,int statusBefore,int statusAfter, int userId,string reason="",string bienBan="")
        {
            // The stored tax code is trimmed before comparing, but the taxcode argument is not, so
            // surrounding spaces in the argument make the lookup fail and raise the exception
            // below.
            var customer = customerDAL.GetAll().FirstOrDefault(e => e.Taxcode.Trim() == taxcode);
            if (customer == null)
            {
                throw new BusinessException("MST không tồn tại");
            }
            // mauso is split by position: its first character must match the trimmed TemptCode and
            // characters 1 to 6 must match Symbol exactly. For example, "1ABCDEF" gives TemptCode
            // "1" and Symbol "ABCDEF". Substring(1, 6) needs mauso to be at least 7 characters
            // long, or it throws. The Status == statusBefore filter means a template that has
            // already moved on is not matched again.
            var invoicetempt = invoiceTemptDAL.GetAll().Where(e =>
             customer.Id==e.CustomerID && e.TemptCode.Trim() == mauso.Substring(0, 1)
            && e.Symbol == mauso.Substring(1, 6) && e.Status == statusBefore
               ).FirstOrDefault();

            // If no template matches, nothing is written and an empty string is returned, so
            // callers can use the empty result to detect that no change happened.
            if (invoicetempt != null)
            {
                // The log text is captured before Status is overwritten so it records the old
                // value. For example, Id 15 moving from status 1 to 2 gives "15|1 -> 2".
                string strLog = invoicetempt.Id + "|" + invoicetempt.Status + " -> " + statusAfter;
                invoicetempt.Status = statusAfter;
                LogProcess log = new LogProcess();
                log.Date = Now;
                // Action is assigned only when statusBefore is 2 or 1. For any other starting
                // status the log is saved with whatever default Action the new LogProcess carries.
                if (statusBefore == 2)
                {
                    log.Action = (int)ActionLog.ChuyenDenTrinhKy;
                }
                else if (statusBefore == 1)
                {
                    log.Action = (int)ActionLog.PheDuyetMauSo;
                }
                log.UserId = userId;
                log.Reason = reason;
                log.Result = strLog;
                log.TaxCode = taxcode;
                log.Document = bienBan;
                // The log entry and the template update are staged together and committed by the
                // single SaveChanges, so they are saved as one unit.
                logProcessDAL.Add(log);
                invoiceTemptDAL.Update(invoicetempt);
                SaveChanges();
                return strLog;
            }
            return string.Empty;
        }
       /// <summary>
       /// Lấy danh sách Mẫu hóa đơn
       /// </summary>
       /// <param name="customerId">Nếu > 0. Lấy theo khách</param>
       /// <param name="branchId">Nếu > 0. Lấy theo chi nhánh</param>
       /// <param name="sampleId">Nếu >0. lấy theo mẫu</param>
       /// <param name="masterSeeAll">True: Tổng công ty được xem tất cả, false chỉ nhìn thấy theo tổng công ty</param>
        public IQueryable<InvoiceSampleHistoryModel> GetListSampleHistories(int customerId = 0, int branchId = 0, int sampleId = 0,bool masterSeeAll=true)
        {
            // The filters below are composed onto a deferred query, so nothing runs against the
            // database until the caller enumerates the returned IQueryable.
            var dbQuery = invoiceSampleHistoryDAL.GetAll();
            // Scoping by customer also hides histories whose template has the deleted status.
            if (customerId != 0)
            {
                dbQuery = dbQuery.Where(e => e.tblIvoiceTempt.CustomerID == customerId
                && e.tblIvoiceTempt.Status!=(int)InvoicetemptStatus.HoaDonMauBiXoa);
            }
            // A positive branchId restricts to that branch. Without one, masterSeeAll false limits
            // results to templates with no branch (BranchId null or 0), while true leaves every
            // branch visible.
            if (branchId > 0)
            {
                dbQuery = dbQuery.Where(e => e.tblIvoiceTempt.BranchId == branchId);
            }else if(!masterSeeAll)
            {
                dbQuery = dbQuery.Where(e => e.tblIvoiceTempt.BranchId == null || e.tblIvoiceTempt.BranchId == 0);
            }
            if (sampleId > 0)
            {
                // Filtering by sample also keeps only records with Status 1, the state that
                // ApproveChangeSampleInfo requires before it will apply a change.
                dbQuery = dbQuery.Where(e => e.Invoice_Sample_Id == sampleId && e.Status == 1);
            }
            // SampleCode is filled from the template's Symbol and TemptCode from its TemptCode.
            return dbQuery.Select(e => new InvoiceSampleHistoryModel
            {
                Id = e.Id,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                BranchAdd = e.BranchAdd,
                BranchName = e.BranchName,
                BranchTaxcode = e.BranchTaxcode,
                Email = e.Email,
                Fax = e.Fax,
                LogoImage = e.LogoImage,
                BackgroundImage = e.BackgroundImage,
                BarCodeImage = e.BarCodeImage,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Taxcode = e.Taxcode,
                Website = e.Website,
                SampleCode=e.tblIvoiceTempt.Symbol,
                TemptCode=e.tblIvoiceTempt.TemptCode,
                Status=e.Status,
                Invoice_Sample_Id=e.Invoice_Sample_Id,
                Modify_Date=e.Modify_Date
            });
        }

        public void DeleteSampleInfo(int sampleId)
        {
            // Removes the history row with this id, without checking its owner or status, and
            // commits at once.
            invoiceSampleHistoryDAL.Delete(e => e.Id == sampleId);
            SaveChanges();
        }
        public void DeleteSample(int customerId)
        {
            // Removes every template whose CustomerID equals the argument, and commits at once.
            invoiceTemptDAL.Delete(e => e.CustomerID == customerId);
            SaveChanges();
        }
        /// <summary>
        /// Applies a pending change record (Status 1) to its template. It swaps values both ways:
        /// the template takes the proposed values, and the record keeps the template's previous
        /// values with Status 2.
        /// </summary>
        public void ApproveChangeSampleInfo(int id,int customerId,int branchId)
        {
            var query = invoiceSampleHistoryDAL.GetAll();
            query = query.Where(e => e.Id == id && e.tblIvoiceTempt.CustomerID == customerId && e.Status == 1);
            // With a positive branchId, both the change record and the template must belong to
            // that branch. Otherwise only the customer scope applies.
            if (branchId > 0)
            {
                query = query.Where(e => e.tblIvoiceTempt.BranchId == branchId);
            }
            var thaydoi = query.FirstOrDefault();
            if (thaydoi == null)
            {
                throw new BusinessException("Không tìm thấy thông tin thay đổi");
            }
            // The template is found through the record's Invoice_Sample_Id and checked against the
            // same customer, so a record cannot be applied to another customer's template.
            var checkquery = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == customerId
            && e.Id == thaydoi.Invoice_Sample_Id);
            if (branchId > 0)
            {
                checkquery = checkquery.Where(e => e.BranchId == branchId);
            }
            var chk = checkquery.FirstOrDefault();
            if (chk == null)
            {
                throw new BusinessException("Không tìm thấy Mẫu hóa đơn");
            }
            // Snapshotting the pending values into saveModel before overwriting thaydoi is
            // required. Without it, the proposed values would be replaced by the template's old
            // ones before they could be copied onto chk below.
            var saveModel = mapper.Map<InvoiceSampleHistory, InvoiceSampleHistoryModel>(thaydoi);
            thaydoi.Status = 2;
            thaydoi.Name = chk.Name;
            thaydoi.Address = chk.Address;
            thaydoi.Taxcode = chk.Taxcode;
            thaydoi.PhoneNumber = chk.PhoneNumber;
            thaydoi.Fax = chk.Fax;
            thaydoi.AccBank = chk.AccBank;
            thaydoi.Bank = chk.Bank;
            thaydoi.Email = chk.Email;
            thaydoi.Website = chk.Website;
            // The template stores its images as Img, img2 and img3, and the history row stores
            // them as LogoImage, BackgroundImage and BarCodeImage, in that order.
            thaydoi.LogoImage = chk.Img;
            thaydoi.BackgroundImage = chk.img2;
            thaydoi.BarCodeImage = chk.img3;
            thaydoi.BranchName = chk.BranchName;
            thaydoi.BranchAdd = chk.BranchAdd;
            thaydoi.BranchTaxcode = chk.BranchTaxcode;
            invoiceSampleHistoryDAL.Update(thaydoi);

            // Values come from the saveModel snapshot, so the template receives what the record
            // held when it was loaded, not the swapped values just written to thaydoi.
            chk.Name = saveModel.Name;
            chk.Address = saveModel.Address;
            chk.Taxcode = saveModel.Taxcode;
            chk.PhoneNumber = saveModel.PhoneNumber;
            chk.Fax = saveModel.Fax;
            chk.AccBank = saveModel.AccBank;
            chk.Bank = saveModel.Bank;
            chk.Email = saveModel.Email;
            chk.Website = saveModel.Website;
            chk.Img = saveModel.LogoImage;
            chk.img2 = saveModel.BackgroundImage;
            chk.img3 = saveModel.BarCodeImage;
            chk.BranchName = saveModel.BranchName;
            chk.BranchAdd = saveModel.BranchAdd;
            chk.BranchTaxcode = saveModel.BranchTaxcode;
            invoiceTemptDAL.Update(chk);
            // Both the history and template updates are committed by this one call.
            SaveChanges();
        }
        /// <summary>
        /// A model.Id above zero edits an existing record owned by customerId (and branchId when
        /// positive). An Id of zero or less inserts a new record mapped from the model.
        /// </summary>
        public InvoiceSampleHistoryModel ChangeInfoInvoiceSample(InvoiceSampleHistoryModel model,int customerId,int userId,int branchId=0)
        {
            InvoiceSampleHistory history = new InvoiceSampleHistory();
            if (model.Id > 0)
            {
                var query = invoiceSampleHistoryDAL.GetAll().Where(e => e.Id == model.Id && e.tblIvoiceTempt.CustomerID == customerId);
                if (branchId > 0)
                {
                    query = query.Where(e => e.tblIvoiceTempt.BranchId == branchId);
                }
                history = query.FirstOrDefault();
                if (history == null)
                {
                    throw new BusinessException("Không tìm thấy thông tin thay đổi");
                }
                // Only the display fields and the modify stamp are overwritten here. Status and
                // Invoice_Sample_Id of the stored record stay as they were.
                history.Name = model.Name;
                history.Address = model.Address;
                history.Taxcode = model.Taxcode;
                history.PhoneNumber = model.PhoneNumber;
                history.Fax = model.Fax;
                history.AccBank = model.AccBank;
                history.Bank = model.Bank;
                history.Email = model.Email;
                history.Website = model.Website;
                history.LogoImage = model.LogoImage;
                history.BackgroundImage = model.BackgroundImage;
                history.BarCodeImage = model.BarCodeImage;
                history.Modify_Date = Now;
                history.Modify_By = userId;
                history.BranchName = model.BranchName;
                history.BranchAdd = model.BranchAdd;
                history.BranchTaxcode = model.BranchTaxcode;
                invoiceSampleHistoryDAL.Update(history);
            }
            else
            {
                // A new record takes every value from the mapped model, including its template
                // link and status. No ownership check is made on this path.
                history = mapper.Map<InvoiceSampleHistoryModel, InvoiceSampleHistory>(model);
                invoiceSampleHistoryDAL.Add(history);

            }
            SaveChanges();
            // The id is read after SaveChanges so that a newly inserted row's key, assigned on
            // save, is handed back in the returned model.
            model.Id = history.Id;
            return model;
        }
        public InvoiceSampleHistoryModel GetSampleHistory(int Id,int customerId=0,int branchId=0)
        {
            // CustomerID is always compared, so with the default customerId of 0 only histories
            // whose template has CustomerID 0 match. The method returns null when nothing matches.
            var query = invoiceSampleHistoryDAL.GetAll().Where(e => e.Id == Id && e.tblIvoiceTempt.CustomerID==customerId);
            if (branchId > 0)
            {
                query = query.Where(e => e.tblIvoiceTempt.BranchId == branchId);
            }
            // SampleCode is filled from the template's TemptCode.
            var model= query.Select(e => new InvoiceSampleHistoryModel
            {
                Id = e.Id,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                BranchAdd = e.BranchAdd,
                BranchName = e.BranchName,
                BranchTaxcode = e.BranchTaxcode,
                Email = e.Email,
                Fax = e.Fax,
                LogoImage = e.LogoImage,
                BackgroundImage = e.BackgroundImage,
                BarCodeImage = e.BarCodeImage,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Taxcode = e.Taxcode,
                Website = e.Website,
                SampleCode = e.tblIvoiceTempt.TemptCode,
                Status = e.Status,
                Invoice_Sample_Id = e.Invoice_Sample_Id,
            }).FirstOrDefault();
            
            return model;
        }
        public InvoiceTemptModel GetSampleFromHistory(int Id,int customerId=0,int branchId=0)
        {
            // Uses the same scoping as GetSampleHistory, but the projection also carries the
            // template's CusivoiceTemptId. The result is then mapped to InvoiceTemptModel, so a
            // change record can be shown in template form.
            var query = invoiceSampleHistoryDAL.GetAll().Where(e => e.Id == Id && e.tblIvoiceTempt.CustomerID == customerId);
            if (branchId > 0)
            {
                query = query.Where(e => e.tblIvoiceTempt.BranchId == branchId);
            }
            var model = query.Select(e => new InvoiceSampleHistoryModel
            {
                Id = e.Id,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                BranchAdd = e.BranchAdd,
                BranchName = e.BranchName,
                BranchTaxcode = e.BranchTaxcode,
                Email = e.Email,
                Fax = e.Fax,
                LogoImage = e.LogoImage,
                BackgroundImage = e.BackgroundImage,
                BarCodeImage = e.BarCodeImage,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Taxcode = e.Taxcode,
                Website = e.Website,
                SampleCode = e.tblIvoiceTempt.TemptCode,
                Status = e.Status,
                Invoice_Sample_Id = e.Invoice_Sample_Id,
                CusivoiceTemptId = e.tblIvoiceTempt.CusivoiceTemptId
            }).FirstOrDefault();
            return mapper.Map<InvoiceSampleHistoryModel, InvoiceTemptModel>(model);
        }
        /// <summary>
        /// Cập nhật mẫu hóa đơn
        /// </summary>
        public void UpdateInvoiceTempt(InvoiceTemptModel model,int branchId,int customerId,int userId)
        {
            // The template must match both the id and customerId, and also branchId when it is
            // positive. If nothing matches, the method throws before any write.
            var query = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == customerId
            && e.Id == model.Id);
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            var item = query.FirstOrDefault();
            if (item == null)
            {
                throw new BusinessException("Không tìm thấy mẫu.");
            }
            // When the symbol changes, every notice row for this customer and template is updated
            // to the upper-cased symbol in the same commit, so notices and template stay in step.
            // The comparison is case-sensitive against the stored value. model.Symbol must not be
            // null, since it is upper-cased both here and below.
            if (item.Symbol != model.Symbol)
            {
                foreach (var n in noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId
            && e.IvoiceTemptId==model.Id).ToList())
                {
                    n.Symbol = model.Symbol.ToUpper();
                    noticeissuedDAL.Update(n);
                }
            }
            item.BranchAdd = model.BranchAdd;
            item.BranchName = model.BranchName;
            item.BranchTaxcode = model.BranchTaxcode;
            item.Name = model.Name;
            item.PhoneNumber = model.PhoneNumber;
            // The symbol is always stored upper-cased, whatever case the caller sends.
            item.Symbol = model.Symbol.ToUpper();
            item.TemptCode = model.TemptCode;
            item.Website = model.Website;
            item.type = model.type;
            item.AccBank = model.AccBank;
            item.Address = model.Address;
            item.Bank = model.Bank;
            item.AccBank = model.AccBank;
            item.Taxcode = model.Taxcode;
            item.Email = model.Email;
            item.Status = model.Status;
            item.ModifiedBy = userId;
            item.ModifiedDate = Now;
            item.CustomerID = customerId;
            item.CusivoiceTemptId = model.CusivoiceTemptId;
            item.Fax = model.Fax;
            item.Img = model.Img;
            item.img2 = model.img2;
            item.img3 = model.img3;
            item.LayoutName = model.LayoutName;
            item.CQT = model.CQT;
            item.CMTMTTien = model.CMTMTTien;
            item.ExcludeSign = model.ExcludeSign;
            item.Note = model.Note;
            item.Description = model.Description;
            invoiceTemptDAL.Update(item);
            SaveChanges();
        }

        public List<InvoiceModel> GetListNotUpdated()
        {
            // Raw SQL selects invoices that have no InvoiceMessage row with the same id, whose
            // status is neither 1 nor 5, and whose SellerTaxCode is not the one fixed value
            // excluded here.
            string strSql = "select * from tblIvoice where id not in (select id from InvoiceMessage) and status not in (1,5) and SellerTaxCode not like '0309612872-999'";
            return this.Query<InvoiceModel>(strSql).ToList();
        }
        public IQueryable<InvoiceModel> GetInvoices(string moneyCode = "")
        {
            // An empty or null moneyCode returns all invoices. Otherwise only invoices with
            // exactly that MoneyCode are kept.
            var dbQuery = invoiceDAL.GetAll();
            if (!string.IsNullOrEmpty(moneyCode))
            {
                dbQuery = dbQuery.Where(e => e.MoneyCode == moneyCode);
            }
            // Most columns are copied straight across. ConvertDate is set to the current time when
            // the query runs, not to a stored column, and IsConvert is fixed at 0.
            return dbQuery.Select(e =>new InvoiceModel
            {
                Id = e.Id,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Status = e.Status,
                Tax = e.Tax,
                TaxValue = e.TaxValue,
                TotalMoney = e.TotalMoney,
                CustomerID = e.CustomerID,
                AccBank = e.AccBank,
                AdjustedDate = e.AdjustedDate,
                Amount0 = e.Amount0,
                Amount10 = e.Amount10,
                Amount8 = e.Amount8,
                Amount5 = e.Amount5,
                AmountNo = e.AmountNo,
                AmountNoTax = e.AmountNoTax,
                AmountNoTax0 = e.AmountNoTax0,
                AmountNoTax10 = e.AmountNoTax10,
                AmountNoTax8 = e.AmountNoTax8,
                AmountNoTax5 = e.AmountNoTax5,
                AmountTax10 = e.AmountTax10,
                AmountTax8 = e.AmountTax8,
                AmountTax5 = e.AmountTax5,
                AuthorisedCollection = e.AuthorisedCollection,
                Bank = e.Bank,
                BranchId = e.BranchId,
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
                GuideCode = e.GuideCode,
                GuideId = e.GuideId,
                InvoiceNumber = e.InvoiceNumber,
                IsAdjusted = e.IsAdjusted,
                IsChange = e.IsChange,
                IsConvert = 0,
                IvoiceAdjustedId = e.IvoiceAdjustedId,
                IvoiceChangeId = e.IvoiceChangeId,
                IvoiceCode = e.IvoiceCode,
                IvoiceUrl = e.IvoiceUrl,
                MoneyCode = e.MoneyCode,
                MoneyTax = e.MoneyTax,
                Notes = e.Notes,
                NoticeissuedId = e.NoticeissuedId,
                OtherCharges = e.OtherCharges,
                OtherTax = e.OtherTax,
                PaymentTerm = e.PaymentTerm,
                Phone = e.Phone,
                ServiceAmountTax = e.ServiceAmountTax,
                ServiceCharge = e.ServiceCharge,
                ServiceTax = e.ServiceTax,
                SignBuyBy = e.SignBuyBy,
                SignBuyDate = e.SignBuyDate,
                SignXmlFile = e.SignXmlFile,
                SignXmlFileBuy = e.SignXmlFileBuy,
                TextTotalMoney = e.TextTotalMoney,
                TotalAmount = e.TotalAmount,
                TotalMoneyNoTax = e.TotalMoneyNoTax,
                TotalServiceAmount = e.TotalServiceAmount,
                UrlAdjustedInvoice = e.UrlAdjustedInvoice,
                UrlInvoiceDelete = e.UrlInvoiceDelete,
                CompanyId = e.CompanyId,
                Duration = e.Duration,
                ReferenceNumber = e.ReferenceNumber,
                Warehouse = e.Warehouse,
                TextTotalMoneyEn = e.TextTotalMoneyEn,
                Discount = e.Discount,
                TotalMoneyAfterDiscount = e.TotalMoneyAfterDiscount,
                SentMailDate = e.SentMailDate,
                Type = e.Type,
                IsSent = e.IsSent,
                TaxID=e.InvoiceMessage!=null? e.InvoiceMessage.TaxID: e.TaxID,
                StatusHD= e.InvoiceMessage != null ?(int?)e.InvoiceMessage.StatusHD : e.StatusHD,
                DateStatusHD = e.InvoiceMessage != null ? e.InvoiceMessage.DateStatusHD : e.DateStatusHD,
                MTLoi = e.InvoiceMessage != null ?e.InvoiceMessage.MTLoi:null,
                SellerTaxCode =e.SellerTaxCode,
                TemptCode=e.TemptCode,
                Symbol=e.Symbol,
                CancleDate=e.CancleDate,
                CQT=e.CQT
            }) ;
           
        }
        /// <summary>
        /// Builds a code as [optional customer code][RandomCodeByDate result][sequence number
        /// padded to six digits][two-character random suffix].
        /// </summary>
        public string GetInvoiceCode(int customerId = 0)
        {
            string rdCode = GenerateRandomCode.RandomCodeByDate();
           
            // The number comes from the InvoiceCode database sequence through "next value for", so
            // each call draws a new value.
            string rdCode2 = "select next value for InvoiceCode";
            var v = DatabaseFactory.Get().Database.SqlQuery<long>(rdCode2).FirstOrDefault().ToString();
            // Pads on the left with zeros up to six characters. For example, 42 becomes "000042".
            // A value with six or more digits, such as 1234567, is left unchanged, so the code
            // grows longer.
            for (int i = v.Length; i < 6; i++)
            {
                v = "0" + v;
            }
            var rdPhanDuoi = GenerateRandomCode.RandomCode(2);
            string invoicecode = rdCode + v + rdPhanDuoi;
            // Only for a positive customerId is the first research record (fetched with argument
            // 1) consulted. Its Code is prefixed when it is non-empty; otherwise the code is
            // returned without a prefix.
            if (customerId > 0)
            {
                CustomerResearchBLL bll = new CustomerResearchBLL("");
                var ctv = bll.GetCustomerInvoiceResearch(customerId, 1).FirstOrDefault();
                if (ctv != null && !string.IsNullOrEmpty(ctv.Code))
                {
                    invoicecode = $"{ctv.Code}{invoicecode}";
                }
            }
            return invoicecode;
        }
    }
}
