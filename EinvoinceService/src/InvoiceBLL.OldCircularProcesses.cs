/*
 * Business operations for invoices that follow an older circular process. It voids invoices,
 * stores buyer-approved files, copies adjustment and replacement records while logging old-to-new
 * ids, and creates, reads, edits, signs and deletes ProcessOldCircular records tied to invoices.
 * Each mutating method loads entities through a DAL GetAll query, changes fields, calls Add,
 * Update or Delete, then SaveChanges. AddOldProcess validates and maps the invoice, removes
 * optional child sections that carry no data, fills seller data from the notice and its template,
 * advances the notice counter, and attaches a new ProcessOldCircular, all committed by one save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using System.Data.Entity;
using Einvoince.DAL;
using Einvoince.Domain;
using Newtonsoft.Json;
using Library;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        #region Inject

        #endregion
        /// <summary>
        /// Marks an invoice as voided with the given Status, stamping modification and cancel dates
        /// with Now.
        /// </summary>
        public void VoidInvoice(long Id, int CustomerId, int UserId, int BranchId = 0, int Status = 0, string Email = "",string Content="",string filename="")
        {
            var invoice = invoiceDAL.GetAll().Where(e => e.Id == Id && e.CustomerID == CustomerId);
            // A BranchId of zero or less adds no branch filter, so the match is by Id and customer
            // only.
            if (BranchId > 0)
            {
                invoice = invoice.Where(e => e.BranchId == BranchId);
            }

            var model = invoice.FirstOrDefault();
            model.Status = Status;
            model.ModifiedBy = UserId;
            model.ModifiedDate = Now;
            model.CancleDate = Now;
            // Blank or whitespace arguments leave the stored file URL, content and email
            // unchanged, so a caller can void without replacing them.
            if (!string.IsNullOrWhiteSpace(filename))
            {
                model.UrlInvoiceDelete = filename;
            }
            if (!string.IsNullOrWhiteSpace(Content))
            {
                model.ContentInvoiceDelete = Content;
            }
            if (!string.IsNullOrWhiteSpace(Email))
            {
                model.Email = Email;
            }
            invoiceDAL.Update(model);
            SaveChanges();
        }
        /// <summary>
        /// Stores the file name of the buyer-approved adjustment record as AdjustedUrl. The lookup
        /// is by Id alone, and a missing record raises BusinessException.
        /// </summary>
        public void BuyerApproveAdjusted(int Id, string filename)
        {
            var model = adjustedInvoiceDAL.GetAll().FirstOrDefault(e => e.Id == Id);
            if (model == null)
            {
                throw new BusinessException("Không tim thấy biên bản");
            }
            model.AdjustedUrl = filename;
            adjustedInvoiceDAL.Update(model);
            SaveChanges();
        }

        /// <summary>
        /// Same flow as BuyerApproveAdjusted, but it writes ReplaceUrl on the replacement record.
        /// </summary>
        public void BuyerApproveReplaced(int Id, string filename)
        {
            var model = replaceInvoiceDAL.GetAll().FirstOrDefault(e => e.Id == Id);
            if (model == null)
            {
                throw new BusinessException("Không tim thấy biên bản");
            }
            model.ReplaceUrl = filename;
            replaceInvoiceDAL.Update(model);
            SaveChanges();
        }
        /// <summary>
        /// Works on the invoice table and writes UrlInvoiceDelete, the same field VoidInvoice sets
        /// when a filename is passed.
        /// </summary>
        public void BuyerApproveDeleted(long Id, string filename)
        {
            var model = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == Id);
            if (model == null)
            {
                throw new BusinessException("Không tim thấy biên bản");
            }
            model.UrlInvoiceDelete = filename;
            invoiceDAL.Update(model);
            SaveChanges();
        }

        /// <summary>
        /// Copies each incoming model into a new entity and records a LogMoving row linking the
        /// incoming Id to the new Id. Null or empty lists are skipped. Each item is saved on its
        /// own, so if a later item fails, earlier items stay committed.
        /// </summary>
        public void MoveAdjustReplace(List<Einvoince.Domain.AdjustedInvoiceModel> adjustes, List<Einvoince.Domain.ReplacedInvoiceModel> replaces, string taxCode)
        {
            if (adjustes != null && adjustes.Count > 0)
            {
                foreach (var adjust in adjustes)
                {
                    var a = new tblAdjustedInvoice();
                    a.InvoiceId = adjust.InvoiceId;
                    a.NoticeissuedId = adjust.NoticeissuedId;
                    a.InvoiceNumber = adjust.InvoiceNumber;
                    a.AdjustedInvoiceId = adjust.AdjustedInvoiceId;
                    a.AdjustedInvoiceNumber = adjust.AdjustedInvoiceNumber;
                    a.AdjustedNoticeissuedId = adjust.AdjustedNoticeissuedId;
                    a.AdjustedUrl = adjust.AdjustedUrl;
                    a.CustomerID = adjust.CustomerID;
                    a.CreateBy = adjust.CreateBy;
                    a.CreateDate = adjust.CreateDate;
                    a.Status = adjust.Status;
                    a.AdjustedContent = adjust.AdjustedContent;
                    // A null Type is stored as 0.
                    a.Type = adjust.Type ??  0;
                    a.DocumentNo = adjust.DocumentNo;
                    a.BeforeAdjust = adjust.BeforeAdjust;
                    a.AfterAdjust = adjust.AfterAdjust;
                    a.ModifiedBy = adjust.ModifiedBy;
                    // ModifiedDate is reset to Now for adjustments, while replacements keep the
                    // incoming ModifiedDate.
                    a.ModifiedDate = Now;
                    a.AdjustedDate = adjust.AdjustedDate;

                    adjustedInvoiceDAL.Add(a);
                    // Saving before building the log gives a.Id its generated key, so the log's
                    // NewId is not 0.
                    SaveChanges();
                    var m = new LogMoving();
                    // Type 3 marks adjusted-invoice moves and Type 4 marks replaced-invoice moves
                    // in the shared log.
                    m.Type = 3;
                    m.OldId = adjust.Id;
                    m.NewId = a.Id;
                    m.Taxcode = taxCode;
                    m.MoveDate = Now;
                    logMovingDAL.Add(m);
                    SaveChanges();
                }
            }
            if (replaces != null && replaces.Count > 0)
            {
                foreach (var replace in replaces)
                {
                    var r = new tblInvoiceReplace();

                    r.InvoiceId= replace.InvoiceId;
                    r.NoticeissuedId= replace.NoticeissuedId;
                    r.InvoiceNumber= replace.InvoiceNumber;
                    r.ReplaceInvoiceId= replace.ReplaceInvoiceId;
                    r.ReplaceInvoiceNumber= replace.ReplaceInvoiceNumber;
                    r.ReplaceNoticeissuedId= replace.ReplaceNoticeissuedId;
                    r.ReplaceUrl = replace.ReplaceUrl;
                    r.CustomerID= replace.CustomerID;
                    r.CreateBy= replace.CreateBy;
                    r.CreateDate= replace.CreateDate;
                    r.Status = replace.Status;
                    r.ReplaceContent = replace.ReplaceContent;
                    r.DocumentNo = replace.DocumentNo;

                    r.ModifiedBy = replace.ModifiedBy;
                    r.ModifiedDate = replace.ModifiedDate;
                    r.ReplaceDate = replace.ReplaceDate;

                    replaceInvoiceDAL.Add(r);
                    SaveChanges();
                    var m = new LogMoving();
                    m.Type = 4;
                    m.OldId = replace.Id;
                    m.NewId = r.Id;
                    m.Taxcode = taxCode;
                    m.MoveDate = Now;
                    logMovingDAL.Add(m);
                    SaveChanges();
                }
            }
        }

        /// <summary>
        /// Eager-loads ProcessOldCircular with Include so the mapper receives it. Returns null when
        /// no invoice has this Id.
        /// </summary>
        public ProcessOldCircularModel GetOldProcess(long Id)
        {
            var invoice = invoiceDAL.GetAll().Where(e => e.Id == Id).Include(e => e.ProcessOldCircular).FirstOrDefault();
            if (invoice == null)
            {
                return null;
            }
            return mapper.Map<ProcessOldCircular, ProcessOldCircularModel>(invoice.ProcessOldCircular);
        }
        /// <summary>
        /// Looks up a process by exact match on customer, template code, symbol and number, the
        /// same key ValidateOldProcess checks for duplicates. Returns null when none matches.
        /// </summary>
        public ProcessOldCircularModel GetOldProcessByTemptCodeSymbolNumber(int CustomerId,string TemptCode, string Symbol, int InvoiceNumber)
        {
            var process = processOldCircularDAL.GetAll().Where(e => e.CustomerId == CustomerId && e.TemptCode == TemptCode && e.Symbol == Symbol  && e.InvoiceNumber == InvoiceNumber).FirstOrDefault();
            if (process == null)
            {
                return null;
            }
            return mapper.Map<ProcessOldCircular, ProcessOldCircularModel>(process);
        }

        /// <summary>
        /// Creates an invoice with an attached ProcessOldCircular and returns the new invoice Id.
        /// The three validations run before any mapping or database change.
        /// </summary>
        public long AddOldProcess(InvoiceModel model, int customerId, int UserId, bool IsServiceCheck)
        {
            ValidateInvoice(model, customerId, CodeInvoiceCheck: true, Type: true, IsDemo: false);
            ValidateBackInvoice(model, customerId);
            ValidateLicense(customerId, model.CMTMTTien);
            
            var invoice = mapper.Map<InvoiceModel, tblIvoice>(model);
            // Process.Type 0 flags the invoice as adjusted (IsAdjusted = 2). Any other type flags
            // it as changed (IsChange = 2).
            if (model.Process.Type == 0)
            {
                invoice.IsAdjusted = 2;
            }else
            {
                invoice.IsChange = 2;
            }
            // Rounds the rate to at most two decimals through formatting, for example 23150.456
            // becomes "23150.46" and then 23150.46.
            invoice.ExchangeRate = Convert.ToDecimal(invoice.ExchangeRate.ToString("0.##"));
            invoice.Status = 1;
            invoice.CustomerID = customerId;
            if (model.Details != null && model.Details.Count > 0)
            {
                // Detail validation is skipped for adjusted invoices, which are those with
                // Process.Type 0. The details are still mapped either way.
                if (invoice.IsAdjusted != 2)
                    ValidateInvoiceDetails(model.Details, false);
                invoice.tblIvoiceDetail = mapper.Map<List<InvoiceDetailModel>, List<tblIvoiceDetail>>(model.Details);
            }
            // When every electricity and water field is null or not positive, the electric child
            // is dropped so it isn't added with the invoice.
            if (((model.CuoiKyDichVu == null || model.CuoiKyDichVu <= 0) &&
                (model.CuoiKyHanhChanh == null || model.CuoiKyHanhChanh <= 0) &&
                (model.CuoiKySinhHoat == null || model.CuoiKySinhHoat <= 0) &&
                (model.DauKyDichVu == null || model.DauKyDichVu <= 0) &&
                (model.DauKyHanhChanh == null || model.DauKyHanhChanh <= 0) &&
                (model.DauKySinhHoat == null || model.DauKySinhHoat <= 0) &&
                (model.DonGiaDichVu == null || model.DonGiaDichVu <= 0) &&
                (model.DonGiaHanhChanh == null || model.DonGiaHanhChanh <= 0) &&
                (model.DonGiaSinhHoat == null || model.DonGiaSinhHoat <= 0) &&
                (model.PhiBaoVeMoitruong == null || model.PhiBaoVeMoitruong <= 0) &&
                (model.PhiDichVuMoiTruongRung == null || model.PhiDichVuMoiTruongRung <= 0) &&
                (model.ThanhTienDichVu == null || model.ThanhTienDichVu <= 0) &&
                (model.ThanhTienHanhChanh == null || model.ThanhTienHanhChanh <= 0) &&
                (model.ThanhTienSinhHoat == null || model.ThanhTienSinhHoat <= 0) &&
                (model.ThueTaiNguyenNuoc == null || model.ThueTaiNguyenNuoc <= 0) &&
                (model.TieuThuDichVu == null || model.TieuThuDichVu <= 0) &&
                (model.TieuThuHanhChanh == null || model.TieuThuHanhChanh <= 0) &&
                (model.TieuThuSinhHoat == null || model.TieuThuSinhHoat <= 0)))
            {
                invoice.tblInvoiceElectric = null;
            }
            // Public property data is kept only for InvoiceType 2 with InvoiceTypeType 2 when the
            // model supplies it.
            if (!(invoice.InvoiceType == 2 && invoice.InvoiceTypeType == 2 && model.PubPropInvoice != null))
            {
                invoice.PubPropInvoice = null;
            }
            // thu phi bao v moi truong
            if ((model.SurchargeFee == null || model.SurchargeFee <= 0) &&
                (model.SurchargeTax == null || model.SurchargeTax <= 0) &&
                (model.SurchargeAmountTax == null || model.SurchargeAmountTax <= 0) &&
                (model.SurchargeTotal == null || model.SurchargeTotal <= 0) &&
                model.ServiceDate == null && model.CheckContactName != true)
            {
                // The surcharge child is kept if any surcharge amount is positive, ServiceDate is
                // set, or CheckContactName is true.
                invoice.tblInvoiceMost = null;
            }

            // These type checks read InvoiceType and InvoiceTypeType as mapped from the model,
            // before the template values overwrite them further down. The per-detail PridaTo
            // children are cleared along with the invoice-level one.
            if (invoice.InvoiceType != 1 || invoice.InvoiceTypeType == 6)
            {
                invoice.tblInvoicePridaTo = null;
                invoice.tblIvoiceDetail = invoice.tblIvoiceDetail.Select(e =>
                {
                    e.tblInvoicePridaToDetail = null;
                    return e;
                }).ToList();
            }

            // The XKKVCBN child survives only for InvoiceType 4 with InvoiceTypeType 1.
            if (invoice.InvoiceType != 4 || invoice.InvoiceTypeType != 1)
            {
                invoice.tblInvoiceXKKVCBN = null;
            }
            invoice.SignBuyBy = string.Empty;
            invoice.StatusHD = 0;
            // The notice must belong to the customer and have Status 2, otherwise
            // BusinessException is thrown before anything is written.
            var notice = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == model.NoticeissuedId && e.CustomerId == customerId);
            if (notice.Status != 2)
            {
                throw new BusinessException("Thông báo phát hành không hợp lệ");
            }
            // Symbol and all seller fields come from the notice's template and override whatever
            // the model supplied.
            invoice.Symbol = notice.Symbol;
            var sampleCompany = invoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == notice.IvoiceTemptId && e.CustomerID==customerId);
            invoice.TemptCode = sampleCompany.TemptCode;
            invoice.SellerTaxCode = sampleCompany.Taxcode;
            invoice.SellerCompanyName = sampleCompany.Name;
            invoice.SellerCompanyAddress = sampleCompany.Address;
            invoice.SellerFax = sampleCompany.Fax;
            invoice.SellerPhoneNumber = sampleCompany.PhoneNumber;
            invoice.SellerEmail = sampleCompany.Email;
            invoice.SellerWebsite = sampleCompany.Website;
            invoice.SellerBank = sampleCompany.Bank;
            invoice.SellerAccBank = sampleCompany.AccBank;
            invoice.Img = sampleCompany.Img;
            invoice.Img2 = sampleCompany.img2;
            invoice.Img3 = sampleCompany.img3;
            invoice.CQT = sampleCompany.CQT;
            invoice.ImgTaxQr = model.ImgTaxQr;
            invoice.BranchId = model.BranchId;
            if(invoice.BranchId > 0)
            {
                // For a branch invoice, non-blank branch values from the model win. Blank ones
                // fall back to the template's branch data.
                invoice.SellerBranchName = string.IsNullOrWhiteSpace(invoice.SellerBranchName)? sampleCompany.BranchName : invoice.SellerBranchName;
                invoice.SellerBranchAdd = string.IsNullOrWhiteSpace(invoice.SellerBranchAdd) ? sampleCompany.BranchAdd : invoice.SellerBranchAdd;
                invoice.SellerBranchTaxcode = string.IsNullOrWhiteSpace(invoice.SellerBranchTaxcode) ? sampleCompany.BranchTaxcode : invoice.SellerBranchTaxcode;
            }

            // The template definition may be the customer's own or a shared one stored with
            // CustomerID 0. Its type, subtype, code, rows per page and KPTQuan are copied onto the
            // invoice.
            var invoiceTempt = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == sampleCompany.CusivoiceTemptId && (e.CustomerID == customerId || e.CustomerID == 0));
            invoice.InvoiceType = Convert.ToInt32(invoiceTempt.InvoiceType);
            invoice.InvoiceTypeType = Convert.ToInt32(invoiceTempt.Type);
            invoice.InvoiceCode = invoiceTempt.Code;
            invoice.RowInPage = invoiceTempt.RowinPage;
            invoice.InvoiceType = invoiceTempt.InvoiceType;
            invoice.InvoiceTypeType = invoiceTempt.Type;
            invoice.KPTQuan = invoiceTempt.KPTQuan;
            var user = userDAL.GetById(UserId);
            if (user != null)
                invoice.CreateByName = user.UserName;

            // Advances the notice's number counter. Exactly on reaching ToNumber, a notice with no
            // linked license gets Status 5. For example, with ToNumber 100 and CurrentNumber 99,
            // it becomes 100 and the status changes.
            notice.CurrentNumber += 1;
            if (notice.CurrentNumber == notice.ToNumber)
            {
                if (notice.CustomerLicenseId == null || notice.CustomerLicenseId == 0)
                {
                    notice.Status = 5;
                    notice.ModifiedBy = UserId;
                    notice.ModifiedDate = Now;
                }
            }
            noticeissuedDAL.Update(notice);
            // An InvoiceNumber of 0 takes the new counter value. A supplied nonzero number is
            // kept, but the counter still advances.
            if(invoice.InvoiceNumber==0)
                invoice.InvoiceNumber = notice.CurrentNumber;
            invoiceDAL.Add(invoice);
            // The process record starts at Status 0 and copies its fields from model.Process, with
            // CustomerId set from the caller.
            invoice.ProcessOldCircular = new ProcessOldCircular();
            invoice.ProcessOldCircular.DocumentNo = model.Process.DocumentNo;
            invoice.ProcessOldCircular.InvoiceNumber = model.Process.InvoiceNumber;
            invoice.ProcessOldCircular.Period = model.Process.Period;
            invoice.ProcessOldCircular.Reason = model.Process.Reason;
            invoice.ProcessOldCircular.Status = 0;
            invoice.ProcessOldCircular.Symbol = model.Process.Symbol;
            invoice.ProcessOldCircular.TemptCode = model.Process.TemptCode;
            invoice.ProcessOldCircular.Type = model.Process.Type;
            invoice.ProcessOldCircular.CreateDate = Now;
            invoice.ProcessOldCircular.DateofInvoice = model.Process.DateofInvoice;
            invoice.ProcessOldCircular.CustomerId = customerId;
            invoice.ProcessOldCircular.CreateBy = model.Process.CreateBy;
            invoiceDAL.Add(invoice);
            // One SaveChanges commits the invoice, its children, the notice update and the process
            // together, after which invoice.Id holds the generated key.
            SaveChanges();
            return invoice.Id;
        }

        /// <summary>
        /// Edits a process within the customer given on the model. Editing is allowed only while
        /// the process Status is 0 or 1 and its invoice still has Status 1.
        /// </summary>
        public void UpdateOldProcess(ProcessOldCircularModel model, int UserId, string Email)
        {
            var process = processOldCircularDAL.GetAll()
                .Include(e => e.tblIvoice)
                .FirstOrDefault(e => model.CustomerId == e.CustomerId && e.Id == model.Id);
            if (process == null)
            {
                throw new BusinessException("Không tìm thấy thông tin");
            }
            if (process.Status > 1)
            {
                throw new BusinessException("Không thể sửa thông tin");
            }
            if (process.tblIvoice.Status != 1)
            {
                throw new BusinessException("Không thể sửa hóa đơn đã ký");
            }
            // Every editable field, Status included, is overwritten from the model, even when the
            // model value is null.
            process.InvoiceNumber = model.InvoiceNumber;
            process.Period = model.Period;
            process.Reason = model.Reason;
            process.Status = model.Status;
            process.Symbol = model.Symbol;
            process.TemptCode = model.TemptCode;
            process.Type = model.Type;
            process.ModifiedDate = Now;
            process.ModifiedBy = UserId;
            process.DocumentNo = model.DocumentNo;
            process.SignXML = model.SignXML;
            // The invoice email changes only when a non-blank, different address is passed.
            if (!string.IsNullOrWhiteSpace(Email) && process.tblIvoice.Email != Email)
            {
                process.tblIvoice.Email = Email;
            }
            processOldCircularDAL.Update(process);
            SaveChanges();
        }
        /// <summary>
        /// Updates status, signature and file of a process found by Id alone. A process past Status
        /// 1 can still be changed when isSigned is nonzero.
        /// </summary>
        public void UpdateOldProcessFile(ProcessOldCircularModel model, string Email, int UserId, int isSigned=0)
        {


            var process = processOldCircularDAL.GetAll()
                .Include(e => e.tblIvoice)
                .FirstOrDefault(e => e.Id == model.Id);
            if (process == null)
            {
                throw new BusinessException("Không tìm thấy thông tin");
            }
            if (process.Status > 1 && isSigned==0)
            {
                throw new BusinessException("Không thể sửa thông tin");
            }
            process.Status = model.Status;
            process.ModifiedDate = Now;
            process.ModifiedBy = UserId;
            process.SignXML = model.SignXML;

            // FileUrl and SignXML are always overwritten. DocumentNo and Reason change only when
            // the model gives a non-blank value.
            process.FileUrl = model.FileUrl;
            process.DocumentNo = !string.IsNullOrWhiteSpace(model.DocumentNo)&& process.DocumentNo != model.DocumentNo ? model.DocumentNo : process.DocumentNo;
            process.Reason = !string.IsNullOrWhiteSpace(model.Reason) && process.Reason != model.Reason ? model.Reason : process.Reason ;

            if (!string.IsNullOrWhiteSpace(Email) && process.tblIvoice.Email != Email)
            {
                process.tblIvoice.Email = Email;
            }
            processOldCircularDAL.Update(process);
            SaveChanges();
        }
        /// <summary>
        /// Stores the buyer's signed XML and file by Id without any status check. ModifiedBy is
        /// left as it was.
        /// </summary>
        public void BuyerSignOldProcess(int Id, string SignXML, string FileUrl)
        {
            var process = processOldCircularDAL.GetAll()
                .Include(e => e.tblIvoice)
                .FirstOrDefault(e => e.Id == Id);
            if (process == null)
            {
                throw new BusinessException("Không tìm thấy thông tin");
            }
            process.ModifiedDate = Now;
            process.SignXML = SignXML;
            process.FileUrl = FileUrl;
            processOldCircularDAL.Update(process);
            SaveChanges();
        }

        /// <summary>
        /// The existence check uses the same customer and Id filter as the delete, so a missing or
        /// foreign record raises BusinessException instead of silently deleting nothing.
        /// </summary>
        public void DeleteOldProcess(int Id, int CustomerId)
        {
            var process = processOldCircularDAL.GetAll().FirstOrDefault(e => e.CustomerId == CustomerId && e.Id == Id);

            if (process == null)
            {
                throw new BusinessException("Không tìm thấy thông tin");
            }
            processOldCircularDAL.Delete(e => e.CustomerId == CustomerId && e.Id == Id);
            SaveChanges();
        }

        /// <summary>
        /// Throws when the customer already has a process with the same template code, symbol and
        /// invoice number. The message reports those three values.
        /// </summary>
        public void ValidateOldProcess(ProcessOldCircularModel model)
        {
            var exists = processOldCircularDAL.GetAll().Any(e => model.CustomerId == e.CustomerId && e.Symbol == model.Symbol && e.TemptCode == model.TemptCode && e.InvoiceNumber == model.InvoiceNumber);
            if (exists)
            {
                throw new BusinessException($"Đã có hóa đơn điều chỉnh cho hóa đơn mẫu số {model.TemptCode}, ký hiệu {model.Symbol}, số hóa đơn {model.InvoiceNumber}");
            }
        }
    }
}
