/*
 * Validates warehouse-export slips before they are saved, lists invoice templates with their type
 * fields, and moves signed invoices into or out of the cancelled and explained states. Each method
 * queries through the DAL GetAll sources and throws BusinessException with a user-facing message
 * at the first rule that fails. Only the two status methods write, through invoiceDAL.Update
 * followed by SaveChanges. Both status methods ask DeclarationBLL about SS04 declarations for the
 * invoice before changing it. ValidateInvoicePXK can write the resolved NoticeissuedId back onto
 * the model it receives, so callers should run it before persisting.
 */
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Newtonsoft.Json;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Runs every lookup first and then applies the rules in a fixed order: customer exists,
        /// number unique, dates ordered, amounts non-negative, notice resolved, numbers remaining,
        /// neighbour dates, GuideId unique. The first failing rule throws and nothing is written to
        /// the database.
        /// </summary>
        public void ValidateInvoicePXK(InvoiceXKKVCBNModel invoice, int companyId, bool checkNotice = true)
        {
            var cus = customerDAL.GetAll().FirstOrDefault(e => e.Id == companyId);
            // A duplicate is another record (different Id) with the same positive number for the
            // same customer and notice. Number 0 is excluded, so records that have no number yet
            // never clash with each other.
            var existed = invoiceDAL.GetAll().Any(e => e.InvoiceNumber == invoice.InvoiceNumber && e.CustomerID == companyId && e.NoticeissuedId == invoice.NoticeissuedId && e.Id != invoice.Id && e.InvoiceNumber > 0);
            // Finds the highest-numbered record in the same customer, template and symbol series.
            // Later it is used only to see whether that record is a different one and whether its
            // number equals the incoming number.
            var lastInvoice = invoiceDAL.GetAll().OrderByDescending(e => e.InvoiceNumber).FirstOrDefault(e => e.CustomerID == companyId && e.Symbol == invoice.Symbol && e.TemptCode == invoice.TemptCode);
            // Flags any lower-numbered record in the series that is dated after this slip,
            // comparing calendar dates only. Example: if number 3 is dated the 12th and this slip
            // is number 5 dated the 10th, validation fails.
            var existInvalid = invoiceDAL.GetAll().Any(e => e.CustomerID == companyId && e.Symbol == invoice.Symbol && e.TemptCode == invoice.TemptCode && e.InvoiceNumber > 0 && e.InvoiceNumber < invoice.InvoiceNumber && DbFunctions.TruncateTime(e.DateofInvoice) > invoice.DateofInvoice.Date);
            // Only an effective notice owned by this customer matches. When NoticeissuedId is 0
            // this normally finds nothing, and the template and symbol fallback below is used.
            var notice = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == invoice.NoticeissuedId && e.CustomerId == companyId && e.Status == (int)TBPHStatus.EFFECTED);
            if (cus == null)
            {
                throw new BusinessException("Không tìm thấy tài khoản này");
            }
            if (existed)
            {
                throw new BusinessException($"Phiếu xuất kho {invoice.InvoiceNumber} đã tồn tại, TBPH: {invoice.NoticeissuedId}, CustomerId: {companyId}");
            }
            if (existInvalid)
            {
                throw new BusinessException("Ngày phiếu xuất kho không hợp lệ");
            }
            // Negative totals are accepted only for adjustment documents or when Type converts to
            // 3. Every other slip must have non-negative amounts both with and without tax.
            if (invoice.IsAdjusted != (int)DieuChinhXML.ADJUSTMENT && CGlobal.ToInt(invoice.Type) != 3)
            {
                if (invoice.TotalMoneyNoTax < 0 || invoice.TotalMoney < 0)
                {
                    throw new BusinessException("Số tiền xuất kho không hợp lệ");
                }
            }
            // Collects this customer's templates with the same code, then takes an effective
            // notice with the same symbol whose template is among them. The customer filter
            // applies only through those template Ids.
            if (invoice.NoticeissuedId == 0 && !String.IsNullOrEmpty(invoice.TemptCode) && !String.IsNullOrEmpty(invoice.Symbol))
            {
                var samples = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == companyId && e.TemptCode == invoice.TemptCode).ToList();
                if (samples.Count == 0)
                {
                    throw new BusinessException("Mẫu số không tồn tại");
                }
                var sampleIds = samples.Select(e => e.Id).ToList();
                notice = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Symbol == invoice.Symbol && sampleIds.Contains(e.IvoiceTemptId) && e.Status == (int)TBPHStatus.EFFECTED);
                if (notice == null)
                {
                    throw new BusinessException("Ký hiệu không tồn tại");
                }
                invoice.NoticeissuedId = notice.Id;
            }
            // The notice comes from the incoming NoticeissuedId or, when that is 0, from the
            // template and symbol fallback above.
            if (notice == null)
            {
                throw new BusinessException("Không tồn tại thông báo phát hành");
            }
            // Applies only to new records (Id 0). CurrentNumber one past ToNumber means the range
            // is used up; for example, ToNumber 100 and CurrentNumber 101 rejects the slip.
            if (invoice.Id == 0 && notice.CurrentNumber == notice.ToNumber + 1)
            {
                throw new BusinessException("Số phiếu xuất kho đã hết");
            }

            // The neighbour-date check runs only for an existing record whose customer has
            // IsKeepInvocie set to YES, and only when the highest-numbered record in the series is
            // a different record.
            if (checkNotice)
            {
                if (
                    lastInvoice != null && 
                    lastInvoice.Id != invoice.Id && 
                    Convert.ToInt32(cus.IsKeepInvocie) == (int)KeepInvoice.YES &&
                    invoice.Id > 0
                    )
                {
                    // The neighbours are the records numbered one below and one above in the same
                    // series, whatever notice they belong to.
                    var previousInvoice = invoiceDAL.GetAll().FirstOrDefault(e => e.CustomerID == companyId && e.Symbol == invoice.Symbol && e.TemptCode == invoice.TemptCode && e.InvoiceNumber == invoice.InvoiceNumber - 1);
                    var nextInvoice = invoiceDAL.GetAll().FirstOrDefault(e => e.CustomerID == companyId && e.Symbol == invoice.Symbol && e.TemptCode == invoice.TemptCode && e.InvoiceNumber == invoice.InvoiceNumber + 1);
                    // When a next record exists, the date must lie between the previous and next
                    // dates. This is checked only if a previous record also exists.
                    if(nextInvoice != null)
                    {
                        if (previousInvoice != null)
                        {                            
                            if (previousInvoice.DateofInvoice.Date > invoice.DateofInvoice.Date || nextInvoice.DateofInvoice.Date < invoice.DateofInvoice.Date)
                            {
                                throw new BusinessException("Ngày xuất kho không hợp lệ");
                            }
                        }
                    }
                    else
                    {
                        // With no next record only the lower bound applies. The second check runs
                        // when the highest record carries the same number as this slip.
                        if (previousInvoice != null)
                        {
                            if (invoice.DateofInvoice < previousInvoice.DateofInvoice.Date)
                            {
                                throw new BusinessException("Ngày xuất kho không hợp lệ");
                            }
                            else if (lastInvoice.InvoiceNumber == invoice.InvoiceNumber)
                            {
                                if (previousInvoice.DateofInvoice.Date > invoice.DateofInvoice.Date)
                                {
                                    throw new BusinessException("Ngày xuất kho không hợp lệ");
                                }
                            }
                        }
                    }
                }
            }
            // A non-blank GuideId must be unique among this customer's records, not counting the
            // record itself. Blank or whitespace values skip the check.
            if (!String.IsNullOrWhiteSpace(invoice.GuideId))
            {
                if (invoiceDAL.GetAll().Any(e => e.CustomerID == companyId && e.GuideId == invoice.GuideId && e.Id != invoice.Id))
                {
                    throw new BusinessException($"{invoice.GuideId} không duy nhất");
                }
            }
        }

        /// <summary>
        /// A customerId of 0 returns templates for all customers. A positive branchId keeps that
        /// branch only; otherwise, when masterSeeAll is false, only templates with no branch (null
        /// or 0) are kept.
        /// </summary>
        public List<InvoiceTemptModel> GetAllSamples(int customerId = 0, int branchId = 0, bool masterSeeAll = true)
        {
            var records = invoiceTemptDAL.GetAll();
            if (customerId != 0)
            {
                records = records.Where(e => e.CustomerID == customerId);
            }
            if (branchId > 0)
            {
                records = records.Where(e => e.BranchId == branchId);
            }
            else if(!masterSeeAll)
            {
                records = records.Where(e => e.BranchId == null || e.BranchId == 0);
            }
            // The projection runs in the database. IdSample is the Id of the first effective
            // history entry, or 0 when the template has none.
            var res = records.Select(e => new InvoiceTemptModel()
            {
                Id = e.Id,
                IdSample = (e.InvoiceSampleHistory.FirstOrDefault(ee => ee.Invoice_Sample_Id == e.Id && ee.Status == (int)HistoryStatus.EFFECTED) != null) ?
                e.InvoiceSampleHistory.FirstOrDefault(ee => ee.Invoice_Sample_Id == e.Id && ee.Status == (int)HistoryStatus.EFFECTED).Id : 0,
                CustomerID = e.CustomerID,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                BranchAdd = e.BranchAdd,
                BranchName = e.BranchName,
                BranchTaxcode = e.BranchTaxcode,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CusivoiceTemptId = e.CusivoiceTemptId,
                Email = e.Email,
                Fax = e.Fax,
                Img = e.Img,
                img2 = e.img2,
                img3 = e.img3,
                InvoiceIdChange = e.InvoiceIdChange,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Status = e.Status,
                Symbol = e.Symbol,
                Taxcode = e.Taxcode,
                TemptCode = e.TemptCode,
                type = e.type,
                Website = e.Website,
                BranchId = e.BranchId,
                LayoutName = e.LayoutName,
                CQT = e.CQT,
            }).ToList();
            // A second query loads only the type fields of the linked customer templates, so the
            // main projection does not have to join them.
            var custemtIds = res.Select(e => e.CusivoiceTemptId).Distinct().ToArray();
            var custempt = cusInvoiceTemptDAL.GetAll().Where(e => custemtIds.Contains(e.Id)).Select(
                e => new { 
                    Id = e.Id,
                    InvoiceType = e.InvoiceType,
                    Type = e.Type
                }
                ).ToList();
            // Select with ToList is used only for its side effect; the resulting list is discarded
            // and the items in res are changed in place. Templates with no matching customer
            // template keep their default type values.
            res.Select(e =>
            {
                var mapped = custempt.FirstOrDefault(c => c.Id == e.CusivoiceTemptId);
                if(mapped != null)
                {
                    e.InvoiceType = mapped.InvoiceType;
                    e.InvoiceTypeType = mapped.Type;
                }
                return e;
            }).ToList();
            return res;
        }

        /// <summary>
        /// When isNewInvoice is true, the invoice gets REJECTED status and records the cancel date
        /// and reason. When it is false, PROCESSED status is restored and the cancel date, reason
        /// and delete URL are cleared.
        /// </summary>
        public void UpdateNewOrCancelStatus(long id, int customerId, int userId,
            int branchId = 0, string content = "", bool isNewInvoice = false
            )
        {
            var log = new LogActionModel();
            var timeStartUpdate = DateTime.Now;
            // The query stays IQueryable, so each Any below is a separate database round trip over
            // the same id, customer and branch filter.
            var invoiceCheck = invoiceDAL.GetAll()
                .Where(e => e.Id == id && e.CustomerID == customerId);
            if (branchId > 0)
            {
                invoiceCheck = invoiceCheck.Where(e => e.BranchId == branchId);
            }
            var declarationBll = new DeclarationBLL("");
            // After a void declaration has been sent, an invoice already in REJECTED status can no
            // longer be changed.
            if(declarationBll.IsSentVoidDeclaration(id, customerId))
            {
                if(invoiceCheck.Any(e => e.Status == (int)UserStatus.REJECTED))
                {
                    throw new BusinessException("Hóa đơn đã được CQT tiếp nhận TBSS");
                }
            }
            // Unsigned, adjustment and replacement invoices are refused. A null IsAdjusted or
            // IsChange flag counts as 0.
            if(invoiceCheck.Any(e => e.Status == (int)UserStatus.NOT_CAPTCHA))
            {
                throw new BusinessException("Hóa đơn chưa ký không được phép hủy");
            }
            if(invoiceCheck.Any(e => e.Status == (int)UserStatus.WaitForAdjustment || 
                e.Status == (int)UserStatus.Dieuchinh || (e.IsAdjusted ?? 0) > 0))
            {
                throw new BusinessException("Hóa đơn điều chỉnh không được phép hủy");
            }
            if (invoiceCheck.Any(e => e.Status == (int)UserStatus.WaitForChange ||
                e.Status == (int)UserStatus.Thaythe || (e.IsChange ?? 0) > 0))
            {
                throw new BusinessException("Hóa đơn thay thế không được phép hủy");
            }
            // Only PROCESSED, REJECTED or Giaitrinh invoices can change. A missing id, another
            // customer's invoice, another branch or any other status all end in the not-found
            // error.
            var invoice = invoiceCheck.FirstOrDefault(e => e.Status == (int)UserStatus.PROCESSED || 
            e.Status == (int)UserStatus.REJECTED|| e.Status == (int)UserStatus.Giaitrinh);
            if (invoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn hợp lệ để cập nhật");
            }
            //Thêm validation với thông báo, nếu đã tồn tại thông báo ở trạng thái chưa ký thì báo lỗi
            var checkTBSS = declarationBll.GetDeclarationSS04FromDetail(CGlobal.ToInt(customerId), CGlobal.ToInt(invoice.Id));

            // An unsigned cancel or explanation SS04 declaration for this invoice blocks the
            // change until that declaration is deleted.
            if (checkTBSS.Any(e => e.Status == (int)SS04Status.NOT_SIGNED && e.Type == ((int)SS04Type.SS04_DECLARATION_CANCEL)))
            {
                throw new BusinessException("Đã tồn tại TBSS hóa đơn <span style='font-weight:bold; color: red;'>Hủy</span> chưa ký, vui lòng xóa TBSS trước khi cập nhật lại thành loại hóa đơn <span style='font-weight:bold; color: green;'>Mới</span>");
            }
            else if (checkTBSS.Any(e => e.Status == (int)SS04Status.NOT_SIGNED && e.Type == ((int)SS04Type.SS04_DECLARATION_EXPLAIN_INVOICE)))
            {
                throw new BusinessException("Đã tồn tại TBSS hóa đơn <span style='font-weight:bold; color: red;'>Giải trình</span> chưa ký, vui lòng xóa TBSS trước khi cập nhật lại thành loại hóa đơn <span style='font-weight:bold; color: green;'>Mới</span>");
            }
            // Leaving the Giaitrinh state clears the explanation date and content, so no stale
            // explanation stays on the invoice.
            if(invoice.Status == (int)UserStatus.Giaitrinh)
            {
                invoice.ExplanationDate = null;
                invoice.ContentInvoiceExplanation = null;
            }
            invoice.Status = isNewInvoice ? (int)UserStatus.REJECTED : (int)UserStatus.PROCESSED;
            invoice.ModifiedBy = userId;
            invoice.ModifiedDate = Now;
            invoice.CancleDate = isNewInvoice ? Now : (DateTime?)null;
            invoice.ContentInvoiceDelete = !isNewInvoice ? null : CGlobal.ToStringNull(content);
            log.Action = "Cập nhật trạng thái hủy/ mới hóa đơn";
            // The snapshot is serialized before UrlInvoiceDelete is cleared below, so the log
            // still shows the earlier URL. Ignoring reference loops prevents navigation properties
            // from making serialization throw.
            log.Data = JsonConvert.SerializeObject(invoice, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
            log.Time = (DateTime.Now - timeStartUpdate).Milliseconds;
            log.UserId = customerId;
            log.CreateDate = timeStartUpdate;
            var logBll = new LogBLL("");
            // The log entry is inserted before the invoice itself is updated and saved.
            logBll.InsertLogAction(log);
            if(!isNewInvoice)
            {
                invoice.UrlInvoiceDelete = null;
            }
            invoiceDAL.Update(invoice);
            SaveChanges();
        }

        /// <summary>
        /// Follows the same pattern as UpdateNewOrCancelStatus for explanations. True sets
        /// Giaitrinh with an explanation date and content; false restores PROCESSED and clears
        /// both. Only PROCESSED or Giaitrinh invoices qualify, and there is no void-declaration
        /// check.
        /// </summary>
        public void UpdateNewOrExplanationStatus(long id, int customerId, int userId,
            int branchId = 0, string content = "", bool isNewInvoice = false)
        {
            var invoiceCheck = invoiceDAL.GetAll()
                .Where(e => e.Id == id && e.CustomerID == customerId);
            if (branchId > 0)
            {
                invoiceCheck = invoiceCheck.Where(e => e.BranchId == branchId);
            }
            if (invoiceCheck.Any(e => e.Status == (int)UserStatus.NOT_CAPTCHA))
            {
                throw new BusinessException("Hóa đơn chưa ký không được phép giải trình");
            }
            if(invoiceCheck.Any(e => e.Status == (int)UserStatus.WaitForAdjustment || 
                e.Status == (int)UserStatus.Dieuchinh || (e.IsAdjusted ?? 0) > 0))
            {
                throw new BusinessException("Hóa đơn điều chỉnh không được phép giải trình");
            }
            if (invoiceCheck.Any(e => e.Status == (int)UserStatus.WaitForChange ||
                e.Status == (int)UserStatus.Thaythe || (e.IsChange ?? 0) > 0))
            {
                throw new BusinessException("Hóa đơn thay thế không được phép giải trình");
            }
            var invoice = invoiceCheck.FirstOrDefault(e => e.Status == (int)UserStatus.PROCESSED || e.Status == (int)UserStatus.Giaitrinh);
            if (invoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn hợp lệ để cập nhật");
            }
            var declarationBll = new DeclarationBLL("");
            var checkTBSS = declarationBll.GetDeclarationSS04FromDetail(CGlobal.ToInt(customerId), CGlobal.ToInt(invoice.Id));

            // Only an unsigned explanation SS04 declaration blocks this change. Unsigned cancel
            // declarations do not block it here.
            if (checkTBSS.Any(e => e.Status == (int)SS04Status.NOT_SIGNED && e.Type == ((int)SS04Type.SS04_DECLARATION_EXPLAIN_INVOICE)))
            {
                throw new BusinessException("Đã tồn tại TBSS hóa đơn <span style='font-weight:bold; color: red;'>Giải trình</span> chưa ký, vui lòng xóa TBSS trước khi cập nhật lại thành loại hóa đơn <span style='font-weight:bold; color: green;'>Mới</span>");
            }
            // Cancellation fields are left as they are, so only the explanation state changes.
            invoice.Status = isNewInvoice ? (int)UserStatus.Giaitrinh : (int)UserStatus.PROCESSED;
            invoice.ModifiedBy = userId;
            invoice.ModifiedDate = Now;
            invoice.ExplanationDate = isNewInvoice ? Now : (DateTime?)null;            
            invoice.ContentInvoiceExplanation = isNewInvoice ? CGlobal.ToStringNull(content) : null;
            invoiceDAL.Update(invoice);
            SaveChanges();
        }

    }

}
