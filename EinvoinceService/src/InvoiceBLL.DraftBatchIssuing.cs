/*
 * Turns a batch of invoice drafts into issued invoices under one issuance notice, all inside a
 * lock. It first loads and checks the drafts, the notice, the notice's template and that
 * template's store template, and throws before any draft is touched if one is missing. Each draft
 * is then handled on its own: it is converted and mapped, loses the type-specific child records
 * that the template and invoice type do not call for, gets a number from the notice when the
 * customer's setting asks for it, and is saved together with its draft deletions. A failing draft
 * has its pending changes undone and its message collected, and the method returns those messages
 * while reporting the success count through the out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Einvoince.DAL;
using System.Data.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.Entity.Validation;
using Einvoince.Domain;
using Newtonsoft.Json.Serialization;
namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Cấp số cho hóa đơn hàng loạt
        /// </summary>
        public string IssueListInvoiceNumber(out int finished, List<long> draftIds, int customerId, int branchId, int userId, bool isServiceCheck = false, int noticeid = 0, int ivoiceTemptId = 0, int cusinvoiceTemptId = 0)
        {
            // Numbering reads and advances the shared notice counter, so the whole batch runs
            // under this lock to keep callers that share the lock object from handing out the same
            // number.
            lock (invoiceNumberLock)
            {
            // Counts drafts whose SaveChanges succeeded; it is set before any validation throws.
            finished = 0;
            string message = string.Empty;


            //Kiểm tra các bản nháp hóa đơn
            List<InvoiceDraft> draft = this.InvoiceDraftDAL.GetAll().Where(e => draftIds.Contains(e.Id)).ToList();
            // Ids with no matching draft are dropped silently, and repeated ids match the same
            // draft only once, so the error is raised only when none of the ids exist.
            if (!draft.Any())
            {
                throw new BusinessException("Không tìm thấy thông tin hóa đơn để cấp số trong hệ thống");
            }

            // Used later for the numbering setting, which is read by the user's CustomerId, and
            // for CreateByName.
            tblUser user = userDAL.GetAll().FirstOrDefault(e => e.Id == userId);
            // The notice must belong to customerId as well as match noticeid, so a notice id from
            // another customer is reported as not found.
            tblNoticeissued notice = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == noticeid && e.CustomerId == customerId);
            //Kiểm tra bảng thông báo phát hành
            if (notice == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành");
            }
            // Status 5 is the value this method itself sets once the counter reaches ToNumber, so
            // the batch is refused up front when the notice is already in that state.
            if (notice.Status == 5)
            {
                throw new BusinessException("Đã hết số lượng kích hoạt, vui lòng gia hạn để tiếp tục sử dụng");
            }

            //Kiểm tra Mẫu số và ký hiệu hóa đơn phải hợp lệ
            if (notice.Symbol.Substring(1, 2) != DateTime.Now.ToString("yy")) { throw new BusinessException("Mẫu số, ký hiệu không hợp lệ"); }
            // The template comes from the notice, not from the template id parameters.
            tblIvoiceTempt customerSample = invoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == notice.IvoiceTemptId);
            if (customerSample == null)
            {
                throw new BusinessException("Không tìm thấy mẫu hóa đơn");
            }

            // The InvoiceType and Type of this store template decide which child records each
            // invoice keeps.
            tblCusivoiceTempt sampleWare = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == customerSample.CusivoiceTemptId);
            if (sampleWare == null)
            {
                throw new BusinessException("Không tìm thấy mẫu hóa đơn từ kho mẫu");
            }
            // Lets the first collected message go in without a leading separator.
            var isFirstError = true;
            foreach (var invoiceDraft in draft)
            {
                try
                {
                    // A notice can reach status 5 part way through the batch, and the drafts after
                    // that point are skipped without being counted or reported one by one.
                    if (notice.Status == 5)
                    {
                        continue;
                    }
                    var invoice = new tblIvoice();
                    //Lấy thông tin hóa đơn
                    var invoiceModel = new InvoiceBLL("").GetDraftInvoiceAndConvert(invoiceDraft.Id, customerId, branchId);
                    
                    //Đẩy dữ liệu lên invoice DAl
                    invoice = mapper.Map<InvoiceModel, tblIvoice>(invoiceModel);
                    invoice.NoticeissuedId = notice.Id;
                    // The flags mix store template fields with the invoice's own InvoiceTypeType.
                    // For example, InvoiceType 1 with Type 9 sets only isElectric among the
                    // template-only flags, while Type 5 sets isPridaTo.
                    var isElectric = (sampleWare.InvoiceType == 1 && sampleWare.Type == 9);
                    var isMost = (sampleWare.InvoiceType == 1 && sampleWare.Type == 6);
                    var isXkNvlSxkhvcbn = ((sampleWare.InvoiceType == 4 || sampleWare.InvoiceType == 6) && sampleWare.Type == 1);
                    var isPridaTo = (sampleWare.InvoiceType == 1 && sampleWare.Type == 5);
                    bool isPublish = (sampleWare.InvoiceType == 2 && invoice.InvoiceTypeType == 2 && invoice.PubPropInvoice != null);
                    var isPharmacy = (sampleWare.InvoiceType == 1 && invoice.InvoiceTypeType == 10);
                    var isPubGood = (sampleWare.InvoiceType == 1 && invoice.InvoiceTypeType == 6);
                    // When the model has no details, the detail list is left as the mapper
                    // produced it.
                    if (invoiceModel.Details != null)
                    {
                        invoice.tblIvoiceDetail = mapper.Map<List<InvoiceDetailModel>, List<tblIvoiceDetail>>(invoiceModel.Details);
                    }
                    // Electric invoices ignore the mapped details and rebuild them as three fixed
                    // rows from the values in tblInvoiceElectric.
                    if (isElectric)
                    {
                        invoice.CompanyName = invoiceDraft.ContractName;

                        var electricDetail = new List<InvoiceDetailModel>();

                        // The loop index doubles as the row Id (0, 1, 2) and picks the switch
                        // case, so each row takes its consumption, unit price and amount from a
                        // different group of tblInvoiceElectric fields.
                        for (int i = 0; i < 3; i++)
                        {
                            var detail = new InvoiceDetailModel();
                            detail.DiscountAmount = 0;
                            detail.DiscountRate = 0;
                            detail.Id = i;
                            detail.Type = 1;
                            detail.Unit = "m3";
                            switch (i)
                            {
                                //sinh hoạt
                                case 0:
                                    detail.ProductName = "Sinh hoạt";
                                    detail.Number = invoice.tblInvoiceElectric.TieuThuSinhHoat;
                                    detail.Price = invoice.tblInvoiceElectric.DonGiaSinhHoat;
                                    detail.TotalMoney =
                                        invoice.tblInvoiceElectric.ThanhTienSinhHoat == 0
                                            ? 0
                                            : invoice.tblInvoiceElectric.ThanhTienSinhHoat;
                                    break;
                                //hành chính
                                case 1:
                                    detail.ProductName = "Hành chính, xí nghiệp, sản xuất";
                                    detail.Number = invoice.tblInvoiceElectric.TieuThuHanhChanh;
                                    detail.Price = invoice.tblInvoiceElectric.DonGiaHanhChanh;
                                    detail.TotalMoney =
                                        invoice.tblInvoiceElectric.ThanhTienHanhChanh == 0
                                            ? 0
                                            : invoice.tblInvoiceElectric.ThanhTienHanhChanh;
                                    break;
                                //dịch vụ
                                case 2:
                                    detail.ProductName = "Dịch vụ, nhà hàng, khách sạn";
                                    detail.Number = invoice.tblInvoiceElectric.TieuThuDichVu;
                                    detail.Price = invoice.tblInvoiceElectric.DonGiaDichVu;
                                    detail.TotalMoney =
                                        invoice.tblInvoiceElectric.ThanhTienDichVu == 0
                                            ? 0
                                            : invoice.tblInvoiceElectric.ThanhTienDichVu;
                                    break;
                            }
                            electricDetail.Add(detail);
                        }
                        invoice.tblIvoiceDetail = mapper.Map<List<InvoiceDetailModel>, List<tblIvoiceDetail>>(electricDetail);
                    }
                    if (!isElectric)
                    {
                        invoice.tblInvoiceElectric = null;
                    }
                    if (!isPublish)
                    {
                        invoice.PubPropInvoice = null;
                    }
                    if (!isPridaTo)
                    {
                        invoice.tblInvoiceMost = null;
                    }
                    // The PridaTo record is kept only when both isMost and isPubGood hold,
                    // because either flag being false clears it.
                    if (!isMost)
                    {
                        invoice.tblInvoicePridaTo = null;
                        invoice.tblIvoiceDetail = invoice.tblIvoiceDetail.Select(e => { e.tblInvoicePridaToDetail = null; return e; }).ToList();
                    }
                    if (!isPharmacy)
                    {
                        invoice.tblIvoiceDetail = invoice.tblIvoiceDetail.Select(e => { e.InvoiceDetailPharmacy = null; return e; }).ToList();
                    }
                    if (!isPubGood)
                    {
                        invoice.tblInvoicePridaTo = null;
                        invoice.tblIvoiceDetail = invoice.tblIvoiceDetail.Select(e => { e.tblInvoicePridaToDetail = null; return e; }).ToList();
                    }
                    if (!isXkNvlSxkhvcbn)
                    {
                        invoice.tblInvoiceXKKVCBN = null;
                        invoice.tblIvoiceDetail = invoice.tblIvoiceDetail.Select(e => { e.tblInvoiceDetailXKKVCBN = null; return e; }).ToList();
                    }
                    else
                    {
                        invoice.tblIvoiceDetail = invoice.tblIvoiceDetail.Select(e =>
                        {
                            e.Tax = null;
                            return e;
                        }).ToList();
                    }
                    // The Most record is cleared here unless the call is a service check. The
                    // check at line 148 has already removed it for any invoice that is not
                    // PridaTo.
                    if (!isServiceCheck && !isPridaTo)
                    {
                        invoice.tblInvoiceMost = null;
                    }

                    invoice.StatusHD = 0; //Trạng thái hóa đơn chưa gửi
                    // CQT is true only when the notice's CMa equals 1.
                    invoice.CQT = notice.CMa == 1; //auto Cấp mã
                    invoice.KPTQuan = sampleWare.KPTQuan;
                    invoice.CreateBy = userId;
                    invoice.CreateDate = Now;
                    invoice.Status = 1;
                    invoice.DateofInvoice = Now;
                    var configBLL = new ConfigBLL("");
                    // The setting is read again for every draft, and a customer with no setting
                    // row gives a null value to CGlobal.ToBoolean.
                    var seting =
                        CGlobal.ToBoolean(new ConfigBLL("").GetConfigsUser("SetInvoiceNumberWhenCreate", user.CustomerId ?? 0, 0).FirstOrDefault()?.Value);

                    // The number is the largest stored InvoiceNumber for this customer and notice
                    // plus one, and DefaultIfEmpty(0) makes the first invoice 1. For example, with
                    // a counter of 7 and a stored maximum of 9, the increment gives 8, which
                    // differs from 10, so the invoice gets 10. Earlier drafts in the batch are
                    // already saved by then and count toward the maximum.
                    if (seting)
                    {
                        notice.CurrentNumber = notice.CurrentNumber + 1;
                        var maxinvoice =
                        this.invoiceDAL.GetAll()
                            .Where(e => e.CustomerID == customerId && e.NoticeissuedId == noticeid)
                            .Select(e => e.InvoiceNumber)
                            .DefaultIfEmpty(0)
                            .Max();
                        if (notice.CurrentNumber != maxinvoice + 1)
                        {
                            notice.CurrentNumber = maxinvoice + 1;
                        }
                        invoice.InvoiceNumber = notice.CurrentNumber;
                    }
                    else
                    {
                        // With the setting off the invoice is stored unnumbered and the notice
                        // counter does not move.
                        invoice.InvoiceNumber = 0;
                    }
                   
                    invoice.CreateByName = user.UserName;
                    // The notice's MCCQT fields are copied only when MCCQT is non-empty and
                    // CMTMTTien converts to a positive integer.
                    if (!string.IsNullOrEmpty(notice.MCCQT) && CGlobal.ToInt(notice.CMTMTTien) > 0)
                    {
                        invoice.MCCQT = notice.MCCQT;
                        invoice.ExcludeSign = notice.ExcludeSign;
                        invoice.CMTMTTien = notice.CMTMTTien;
                    }
                    if (invoiceModel.InvoiceTaxFee != null && invoiceModel.InvoiceTaxFee.Count > 0)
                    {
                        invoice.InvoiceTaxFee = mapper.Map<List<InvoiceTaxFeeModel>, List<Einvoince.DAL.InvoiceTaxFee>>(invoiceModel.InvoiceTaxFee);
                    }
                    invoiceDAL.Add(invoice);
                    //Cập nhập lại thông báo phát hành
                    if (notice.CurrentNumber == notice.ToNumber && (!notice.CustomerLicenseId.HasValue || notice.CustomerLicenseId == 0))
                    {
                        notice.Status = 5;
                        notice.ModifiedBy = userId;
                        notice.ModifiedDate = Now;
                    }
                    // The notice is marked for update on every draft, so its counter change is
                    // written in the same SaveChanges as the invoice.
                    noticeissuedDAL.Update(notice);

                    // The draft's tax fees, the draft and its details are removed in the same save
                    // as the new invoice, so a draft is either converted and gone or left in
                    // place.
                    invoiceTaxFeeDraftDAL.Delete(e => e.InvoiceId == invoiceDraft.Id);
                    InvoiceDraftDAL.Delete(e => e.Id == invoiceDraft.Id);
                    InvoiceDetailDraftDAL.Delete(e => e.InvoiceDraftId == invoiceDraft.Id);
                    // One save per draft, so drafts saved before a failure stay committed.
                    SaveChanges();
                    finished = finished + 1;
                }
                catch (Exception ex)
                {
                    // Each draft's exception is caught, so one bad draft does not stop the others.
                    // The exception message is collected in place of the error. What the failed
                    // draft left pending in the shared context (its invoice, the notice counter,
                    // the draft deletions) is undone, so the next draft's save does not retry it.
                    foreach (var entry in DatabaseFactory.Get().ChangeTracker.Entries().Where(e => e.State != EntityState.Unchanged).ToList())
                    {
                        // Modified entries get their original values back, which resets the notice
                        // counter in memory for the next draft.
                        if (entry.State == EntityState.Modified) entry.CurrentValues.SetValues(entry.OriginalValues);
                        // Added entries are detached because they have no row to return to, and
                        // Deleted or Modified entries become Unchanged, which keeps the failed
                        // draft's rows in place.
                        entry.State = entry.State == EntityState.Added ? EntityState.Detached : EntityState.Unchanged;
                    }
                    if (isFirstError)
                    {
                        message += ex.Message;
                        isFirstError = false;
                    }
                    else
                    {
                        // Later messages are joined with a tab and newline.
                        message += $"\t\n{ex.Message}";
                    }
                }
            }

            // This is appended after any draft errors with no separator, and also covers the
            // drafts skipped once the notice closed.
            if (notice.Status == 5) message += "Đã hết số lượng kích hoạt, vui lòng gia hạn để tiếp tục sử dụng";
            // An empty string means no draft failed and the notice did not close, so every draft
            // was issued.
            return message;
            }
        }
    }
}
