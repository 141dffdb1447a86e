/*
 * Stores, reads and emails error-notice declarations (the 300 form) and their detail lines, and
 * checks whether an invoice has already been reported. Detail rows point to their notice through
 * ParentID, and the read methods build a notice model from the notice row, then run one query for
 * its details and one invoice query per detail. SendDeclaration loads a notice through
 * GetDeclaration300 and checks that the caller owns it. It then builds the mail from the
 * customer's mail settings and fills body placeholders from the first detail line. It sends over
 * SMTP and frees the attachments on both the success and failure paths. Status 4 marks a notice or
 * detail line as sent successfully, and IsSentDeclaration and IsSentVoidDeclaration test for it.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Transactions;
using Library.Encryption;
using Library;
using Newtonsoft.Json;
using System.IO;
using System.Net.Mime;
using System.Net;

namespace Einvoince.Service
{
    public partial class DeclarationBLL : BLLBase
    {
        #region Tờ khai 300

        /// <summary>
        /// Thêm thông tin chi tiết tờ khai 300
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int InsertDeclaration300DetailTT32(Declaration300DetailModel model)
        {
            // Copies the model's fields into a new detail entity and saves at once, so the stored
            // key is returned; any failure goes to CatchError and the method returns 0, which
            // callers must treat as nothing stored.
            try
            {
                var BD = new Declaration300Detail();
                BD.TemptCode = model.TemptCode;
                BD.Symbol = model.Symbol;
                BD.InvoiceNumber = model.InvoiceNumber;
                BD.InvoiceDate = model.InvoiceDate;
                BD.ParentID = model.ParentID;
                BD.Note = model.Note;
                BD.InvoiceType = model.InvoiceType;
                BD.Type = model.Type;
                BD.InvoiceTypeType = model.InvoiceTypeType;
                BD.InvoiceID = model.InvoiceID;
                BD.Status = model.Status;
                _declaration300DetailDAL.Add(BD);
                SaveChanges();
                // The ID is read only after SaveChanges, so the key assigned on save is returned.
                return BD.ID;
            }
            catch (Exception ex)
            {
                CatchError(ex);
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// Gửi email tờ khai.
        /// </summary>        
        /// <param name="DeclarationId"></param>
        /// <param name="customerId"></param>
        /// <param name="customerName"></param>
        public void SendDeclaration(int DeclarationId, int customerId, string customerName, string mailTos,
            string mailCCs = "", string mailBCCs = "", string title = "", string content = "", string[] files = null, bool updateEmail = false)
        {
            // The message and stream list live outside the try so the catch block can release them
            // too.
            MailMessage mail = new MailMessage();
            List<FileStream> fileStreams = new List<FileStream>();
            try
            {
                // GetDeclaration300 returns null for an unknown id; reading CustomerID then throws
                // and the catch turns it into the send-failed error.
                var declare300BLL = new DeclarationBLL("");
                var declare300 = declare300BLL.GetDeclaration300(DeclarationId);

                InvoiceBLL invoiceBLL = new InvoiceBLL("");

                // Only the customer that owns the notice may send it; any other customerId gets
                // the "does not belong to the company" error, which the catch wraps.
                if (customerId == declare300.CustomerID)
                {
                    //Gui mail cho user
                    var MailAccount = new ConfigBLL("").GetCustomerEmailConfig(customerId, "1");
                    string mailDisplayName = string.Empty;
                    ConfigBLL configBLL = new ConfigBLL("");
                    // Customer setting giving the width to which invoice numbers are zero-padded
                    // in the mail body.
                    var invoiceNumberLength = Convert.ToInt32(configBLL.getConfigs(customerId, false).FirstOrDefault(e => e.Id == "InvoiceNumberLength").Value);
                    // Admin-level default body, used only when the caller passes no content.
                    var content_Default = new ConfigBLL("").GetConfigAdmins().FirstOrDefault(e => e.Id == "MailDeclaration300Content");
                    if (MailAccount != null && MailAccount.Id > 0)
                    {
                        // A sender value shaped like "Name <address>" becomes "Name |address"; the
                        // split then puts the address in Email and "Name " (with its trailing
                        // space) in the display name. A value without '<' is used as it is.
                        MailAccount.Email = MailAccount.Email.Replace('<', '|').Replace(">", string.Empty);
                        if (MailAccount.Email.Contains("|"))
                        {
                            var temp = MailAccount.Email.Split('|');
                            MailAccount.Email = temp[1];
                            mailDisplayName = temp[0];
                        }
                        if (!string.IsNullOrEmpty(mailDisplayName))
                        {
                            mail.From = new MailAddress(MailAccount.Email, mailDisplayName);
                        }
                        else
                        {
                            mail.From = new MailAddress(MailAccount.Email);
                        }
                        // Recipient lists are ';'-separated; an empty piece, such as from a
                        // trailing ';', makes MailAddress throw and the whole send fails through
                        // the catch.
                        foreach (var it in mailTos.Split(';'))
                        {
                            mail.To.Add(new MailAddress(it));
                        }
                        // CC and BCC are optional and skipped when empty.
                        if (!string.IsNullOrEmpty(mailCCs))
                        {
                            foreach (var it in mailCCs.Split(';'))
                            {
                                mail.CC.Add(new MailAddress(it));
                            }
                        }
                        if (!string.IsNullOrEmpty(mailBCCs))
                        {
                            foreach (var it in mailBCCs.Split(';'))
                            {
                                mail.Bcc.Add(new MailAddress(it));
                            }
                        }
                        #region gan file dinh kem
                        // Paths that don't exist are skipped without error; each opened stream is
                        // also kept in fileStreams so it can be closed after sending or on
                        // failure. The attachment takes the file name without its folder.
                        if (files != null)
                        {
                            foreach (var file in files)
                            {
                                if (File.Exists(file))
                                {
                                    FileStream fileStream = File.Open(file, FileMode.Open);
                                    Attachment data = new Attachment(fileStream, new FileInfo(file).Name);

                                    mail.Attachments.Add(data);
                                    fileStreams.Add(fileStream);
                                }
                            }
                        }
                        #endregion
                        // The body is HTML; caller content takes priority over the admin default.
                        mail.IsBodyHtml = true;

                        if (!string.IsNullOrEmpty(content))
                        {
                            mail.Body = content;
                        }
                        else
                        {
                            mail.Body = content_Default.Value;
                        }

                        // Every placeholder value starts empty, so tokens are removed rather than
                        // left in the text when the notice has no detail line.
                        var InvoiceNumber = string.Empty;
                        var TaxID = string.Empty;
                        var Symbol = string.Empty;
                        var Notes = string.Empty;
                        var tempcode = string.Empty;
                        var TotalMoney = string.Empty;
                        var InvoiceType = string.Empty;
                        var CreateDate = string.Empty;
                        var SellerTaxCode = string.Empty;
                        // Only the first detail line feeds the placeholders, even when the notice
                        // lists several invoices.
                        var detail = declare300.Details.FirstOrDefault();
                        if (detail != null)
                        {
                            // Example: InvoiceNumber 123 with a configured length of 7 gives
                            // "0000123".
                            InvoiceNumber = CGlobal.ToStringEmpty(detail.InvoiceNumber.ToString().PadLeft(invoiceNumberLength, '0'));
                            TaxID = CGlobal.ToStringEmpty(detail.TaxID);
                            Symbol = CGlobal.ToStringEmpty(detail.Symbol);
                            Notes = CGlobal.ToStringEmpty(detail.Note);
                            tempcode = CGlobal.ToStringEmpty(detail.TemptCode);                            
                            // The invoice is loaded by the detail's InvoiceID for this customer to
                            // get its total, formatted by ToComa; it is loaded again below for the
                            // seller tax code.
                            TotalMoney = CGlobal.ToComa(invoiceBLL.GetInvoice(CGlobal.ToLong(detail.InvoiceID), CGlobal.ToInt(customerId)).TotalMoney);
                            // Codes 1, 2, 4, 5 and 6 have names; any other code, 3 included,
                            // leaves [InvoiceType] empty.
                            switch (CGlobal.ToInt(detail.InvoiceType))
                            {
                                case 1:
                                    InvoiceType = "Hóa đơn giá trị gia tăng";
                                    break;
                                case 2:
                                    InvoiceType = "Hóa đơn bán hàng";
                                    break;
                                case 4:
                                    InvoiceType = "Phiếu xuất kho kiêm vận chuyển nội bộ";
                                    break;
                                case 5:
                                    InvoiceType = "Phiếu thu điện tử";
                                    break;
                                case 6:
                                    InvoiceType = "Phiếu xuất kho gửi đại lý";
                                    break;
                            }
                            CreateDate = CGlobal.ToDD_MM_YYYY(detail.InvoiceDate);
                            SellerTaxCode = CGlobal.ToStringEmpty(invoiceBLL.GetInvoice(CGlobal.ToLong(detail.InvoiceID), CGlobal.ToInt(customerId)).SellerTaxCode);
                        }
                        // Company name and tax code come from the notice itself (TNNT, MST); every
                        // other token comes from the first detail line or its invoice.
                        mail.Body = mail.Body
                                        .Replace("[InvoiceNumber]", InvoiceNumber)
                                        .Replace("[CompanyName]", declare300.TNNT)
                                        .Replace("[Taxcode]", declare300.MST)
                                        .Replace("[SellerTaxCode]", SellerTaxCode)
                                        .Replace("[Symbol]", Symbol)
                                        .Replace("[Notes]", Notes)
                                        .Replace("[InvoiceType]", InvoiceType)
                                        .Replace("[TaxID]", TaxID)
                                        .Replace("[TotalMoney]", TotalMoney)
                                        .Replace("[DateofInvoice]", CreateDate);
                        // A caller title wins; otherwise the subject is "Thông báo sai sót" (error
                        // notice), with " - customerName" added when the sender address equals the
                        // admin MailAccount setting.
                        if (!string.IsNullOrEmpty(title))
                        {
                            mail.Subject = title;
                        }
                        else
                        {
                            mail.Subject = "Thông báo sai sót";
                            var adminMailAccount = configBLL.GetConfigAdmins().Where(e => e.Id == "MailAccount").FirstOrDefault().Value;
                            if (MailAccount.Email == adminMailAccount)
                            {
                                    mail.Subject = mail.Subject + " - " + customerName;
                            }
                        }
                        // SMTP settings come from the customer's mail config with a 30-second
                        // timeout. SSL is on only when MailType is exactly "SSL". The login falls
                        // back to the sender address, and the stored password is Base64-decoded
                        // here.
                        var smtpClient = new SmtpClient();
                        smtpClient.Port = CGlobal.ToInt(MailAccount.Port);
                        smtpClient.Host = MailAccount.ServerMail;
                        smtpClient.Timeout = 30000;
                        if (MailAccount.MailType == "SSL")
                        {
                            smtpClient.EnableSsl = true;
                        }
                        smtpClient.UseDefaultCredentials = false;
                        if (string.IsNullOrEmpty(MailAccount.AccountEmail)) MailAccount.AccountEmail = MailAccount.Email;
                        smtpClient.Credentials = new NetworkCredential(MailAccount.AccountEmail, CGlobal.Base64Decode(MailAccount.PasswordEmail));
                        
                        smtpClient.Send(mail);
                        // After a successful send, the file streams, each attachment (in reverse
                        // order), the collection and the message are all disposed.
                        foreach (var fileStream in fileStreams)
                        {
                            fileStream.Dispose();
                        }

                        if (mail.Attachments != null)
                        {
                            for (int i = mail.Attachments.Count - 1; i >= 0; i--)
                            {
                                mail.Attachments[i].Dispose();
                            }
                            mail.Attachments.Clear();
                            mail.Attachments.Dispose();
                        }
                        mail.Dispose();
                        mail = null;
                    }
                    else
                    {
                        // Without a configured mail account, nothing is sent and the catch wraps
                        // this error.
                        throw new BusinessException("Chưa cấu hình Email");
                    }
                }
                else
                {
                    throw new BusinessException("Hóa đơn không thuộc công ty");
                }
            }
            catch (Exception ex)
            {
                // Every error is logged, resources are released as on success, and the error is
                // rethrown as the "sending mail failed" BusinessException with the original as
                // inner exception, including the business errors raised above.
                log.Error(ex);
                foreach (var fileStream in fileStreams)
                {
                    fileStream.Dispose();
                }

                if (mail.Attachments != null)
                {
                    for (int i = mail.Attachments.Count - 1; i >= 0; i--)
                    {
                        mail.Attachments[i].Dispose();
                    }
                    mail.Attachments.Clear();
                    mail.Attachments.Dispose();
                }
                mail.Dispose();
                mail = null;
                throw new BusinessException("Đã gửi mail thất bại ", ex);
            }
        }
        /// <summary>
        /// Cập nhật trạng thái thông báo sai sót
        /// <para>1. Tạo mới</para>
        /// <para>2. Đã ký</para>
        /// <para>3. Gửi bản nháp</para>
        /// <para>4. Gửi thành công</para>
        /// <para>5. Thông báo lỗi</para>
        /// </summary>
        /// <param name="model"></param>
        /// <param name="id"></param>
        public int UpdateDeclarationStatus(DeclarationModel model, int id)
        {
            // Changes only Status, MTLoi and DateStatusDK on the declarationDAL row. An unknown id
            // leaves query null, the resulting exception goes to CatchError, and 0 is returned.
            try
            {
                var query = declarationDAL.GetAll().FirstOrDefault(e => e.Id == id);
                query.Status = model.Status;
                query.MTLoi = model.MTLoi;
                query.DateStatusDK = model.DateStatusDK;
                declarationDAL.Update(query);
                SaveChanges();
                return query.Id;
            }
            catch (Exception ex)
            {
                CatchError(ex);
                return 0;
            }
        }

        /// <summary>
        /// Gathers the parent notice ids of every detail line for this invoice and returns true if
        /// any of those notices has Status 4. The lookup goes by invoice id alone.
        /// </summary>
        public bool IsSentDeclaration(long id, int customerId)
        {
            var declaration300Detail = _declaration300DetailDAL.GetAll().Where(detail => detail.InvoiceID == id).Select(detail => detail.ParentID).ToArray();
            var existingDeclaration300 = _declaration300DAL.GetAll().Where(declaration => declaration300Detail.Contains(declaration.ID) && declaration.Status == 4).ToList();
            return existingDeclaration300.Count > 0;
        }

        /// <summary>
        /// True when this invoice has a detail line of Type 5 whose own Status is 4; the parent
        /// notice's status is not consulted here.
        /// </summary>
        public bool IsSentVoidDeclaration(long id, int customerId)
        {
            return _declaration300DetailDAL.GetAll().Any(detail => detail.InvoiceID == id && detail.Type == 5 && detail.Status == 4);
        }

        /// <summary>
        /// Lấy thông tin tờ khai theo công ty
        /// </summary>
        /// <param name="customerID"></param>
        /// <param name="type">Loại tờ khai: 1-phát hành, 2-bảng tổng hợp hủy, thay thế, 3-bảng kê hàng hóa, dịch vụ, 4-Thông báo sai sót khi lập hóa đơn</param>
        /// <param name="status"></param>
        /// <param name="fromDate">Ngày tạo từ</param>
        /// <param name="toDate">Ngày tạo đến</param>
        /// <returns></returns>
        public List<Declaration300Model> GetDeclaration300ByCustomer(int customerID = 0, int type = 0, double status = -1, DateTime? fromDate = null, DateTime? toDate = null)
        {
            // Each filter applies only when its argument is set: customerID above 0, status above
            // -1, either date (both inclusive on CreateDate), type above 0. With all defaults
            // every notice is returned.
            IQueryable<Declaration300> lstCredit = _declaration300DAL.GetAll();

            if (customerID > 0)
            {
                lstCredit = lstCredit.Where(e => e.CustomerID == customerID);
            }
            if (status > -1)
            {
                lstCredit = lstCredit.Where(e => e.Status == status);
            }
            if (fromDate != null)
            {
                lstCredit = lstCredit.Where(e => e.CreateDate >= fromDate);
            }
            if (toDate != null)
            {
                lstCredit = lstCredit.Where(e => e.CreateDate <= toDate);
            }
            if (type > 0)
            {
                lstCredit = lstCredit.Where(e => e.Loai == type);
            }

            // ToList runs the notice query here; details and invoices are then fetched with
            // separate queries per notice and per detail.
            var listCredits = lstCredit.Select(e => new Declaration300Model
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
                SoTax = e.SoTax,
                NTBaoTax = e.NTBaoTax,
                CDanh = e.CDanh,
                CustomerID = e.CustomerID,
                DateStatusDK = e.DateStatusDK,
                MTLoi = e.MTLoi
            }).ToList();

            foreach (var declareModel in listCredits)
            {
                var details = _declaration300DetailDAL.GetAll().Where(e => e.ParentID == declareModel.ID).Select(detail => new Declaration300DetailModel
                {
                    ID = detail.ID,
                    TemptCode = detail.TemptCode,
                    Symbol = detail.Symbol,
                    InvoiceNumber = detail.InvoiceNumber,
                    InvoiceDate = detail.InvoiceDate,
                    TaxID = detail.TaxID,
                    InvoiceType = detail.InvoiceType,
                    InvoiceTypeType = detail.InvoiceTypeType,
                    Type = detail.Type,
                    Note = detail.Note,
                    ParentID = detail.ParentID,
                    InvoiceID = detail.InvoiceID,
                    CMTMTTien = detail.CMTMTTien,
                    Status = detail.Status
                }).ToList();
                // The detail list is attached before the invoice loop, so a notice with no detail
                // lines still gets an empty list.
                declareModel.Details = details;
                // Invoice is overwritten on each pass, so it ends up holding the invoice of the
                // last detail line. It is null when there are no details or that invoice row is
                // missing.
                foreach (var detail in details)
                {
                    var invoice = invoiceDAL.GetAll().Where(e => e.Id == detail.InvoiceID)
                        .Select(item => new InvoiceModel
                        {
                            Id = item.Id,
                            Status = item.Status,
                            TemptCode = item.TemptCode,
                            Symbol = item.Symbol,
                            InvoiceNumber = item.InvoiceNumber,
                            TotalMoney = item.TotalMoney,
                            CreateByName = item.CreateByName,
                            Email = item.Email,
                            CMTMTTien = item.CMTMTTien
                        }).FirstOrDefault();
                    declareModel.Invoice = invoice;
                }
            }

            return listCredits;
        }

        /// <summary>
        /// Returns an unexecuted query over one notice's detail lines; the default id 0 matches
        /// lines whose ParentID is 0.
        /// </summary>
        public IQueryable<Declaration300DetailModel> GetDeclaration300DetailForSign(int id = 0)
        {
            return _declaration300DetailDAL.GetAll().Where(e => e.ParentID == id)
                .Select(detail => new Declaration300DetailModel
                {
                    ID = detail.ID,
                    TemptCode = detail.TemptCode,
                    Symbol = detail.Symbol,
                    InvoiceNumber = detail.InvoiceNumber,
                    InvoiceDate = detail.InvoiceDate,
                    TaxID = detail.TaxID,
                    InvoiceType = detail.InvoiceType,
                    InvoiceTypeType = detail.InvoiceTypeType,
                    Type = detail.Type,
                    Note = detail.Note,
                    ParentID = detail.ParentID,
                    InvoiceID = detail.InvoiceID,
                    CMTMTTien = detail.CMTMTTien,
                    Status = detail.Status
                });
        }

        /// <summary>
        /// Same shape as GetDeclaration300ByCustomer, but limited to the given ids; an empty id
        /// list yields an empty result.
        /// </summary>
        public List<Declaration300Model> GetDeclaration300ByIds(List<int> ids, int customerID = 0)
        {
            IQueryable<Declaration300> lstCredit = _declaration300DAL.GetAll();

            lstCredit = lstCredit.Where(e => ids.Contains(e.ID));
            // With customerID above 0, ids owned by other customers are dropped rather than
            // raising an error.
            if (customerID > 0)
            {
                lstCredit = lstCredit.Where(e => e.CustomerID == customerID);
            }

            var listCredits = lstCredit.Select(e => new Declaration300Model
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
                SoTax = e.SoTax,
                NTBaoTax = e.NTBaoTax,
                CDanh = e.CDanh,
                CustomerID = e.CustomerID,
                DateStatusDK = e.DateStatusDK,
                MTLoi = e.MTLoi
            }).ToList();

            foreach (var declareModel in listCredits)
            {
                var details = _declaration300DetailDAL.GetAll().Where(e => e.ParentID == declareModel.ID).Select(detail => new Declaration300DetailModel
                {
                    ID = detail.ID,
                    TemptCode = detail.TemptCode,
                    Symbol = detail.Symbol,
                    InvoiceNumber = detail.InvoiceNumber,
                    InvoiceDate = detail.InvoiceDate,
                    TaxID = detail.TaxID,
                    InvoiceType = detail.InvoiceType,
                    InvoiceTypeType = detail.InvoiceTypeType,
                    Type = detail.Type,
                    Note = detail.Note,
                    ParentID = detail.ParentID,
                    InvoiceID = detail.InvoiceID,
                    CMTMTTien = detail.CMTMTTien,
                    Status = detail.Status
                }).ToList();
                declareModel.Details = details;
                // As in GetDeclaration300ByCustomer, Invoice ends up as the last detail line's
                // invoice.
                foreach (var detail in details)
                {
                    var invoice = invoiceDAL.GetAll().Where(e => e.Id == detail.InvoiceID)
                        .Select(item => new InvoiceModel
                        {
                            Id = item.Id,
                            Status = item.Status,
                            TemptCode = item.TemptCode,
                            Symbol = item.Symbol,
                            InvoiceNumber = item.InvoiceNumber,
                            TotalMoney = item.TotalMoney,
                            CreateByName = item.CreateByName,
                            Email = item.Email,
                            CMTMTTien = item.CMTMTTien
                        }).FirstOrDefault();
                    declareModel.Invoice = invoice;
                }
            }

            return listCredits;
        }

        /// <summary>
        /// One notice, looked up by id only, with its detail lines, built as GetDeclaration300ByIds
        /// builds it; null when there is no notice with this id. The caller checks the owner.
        /// </summary>
        public Declaration300Model GetDeclaration300(int id)
        {
            // A missing notice or one with a null CustomerID both give 0, and the method then
            // returns null. Otherwise the owner id is passed on, so the owner filter in
            // GetDeclaration300ByIds always matches.
            var customerID = _declaration300DAL.GetAll().Where(e => e.ID == id).Select(e => e.CustomerID).FirstOrDefault() ?? 0;
            return customerID > 0 ? GetDeclaration300ByIds(new List<int> { id }, customerID).FirstOrDefault(e => e.ID == id) : null;
        }

        public void UpdateNoteDeclarationSS04(int id, string note, int customerId)
        {
            // The note is changed only when the detail line exists and its parent notice belongs
            // to customerId; both lookups failing give the same "nothing found to update" error.
            var declaration300Detail = _declaration300DetailDAL.GetAll().Where(detail => detail.ID == id).FirstOrDefault();
            var declare = declaration300Detail == null ? null : _declaration300DAL.GetAll().Where(declare300 => declaration300Detail.ParentID == declare300.ID && declare300.CustomerID == customerId).FirstOrDefault();
            if (declare == null)
            {
                throw new BusinessException("Không tìm thấy thông tin để cập nhật");
            }
            declaration300Detail.Note = note;
            _declaration300DetailDAL.Update(declaration300Detail);
            SaveChanges();
        }

        /// <summary>
        /// Needs a notice owned by customerId and a detail line of Type 6 under it; each missing
        /// part raises its own error. Only the first Type 6 line is used.
        /// </summary>
        public void CopyExplainationSS04(int id, int customerId)
        {
            var declare = _declaration300DAL.GetAll().Where(declare300 => declare300.ID == id && declare300.CustomerID == customerId).FirstOrDefault();
            var declareDetail = _declaration300DetailDAL.GetAll().Where(detail => detail.ParentID == id && detail.Type == 6).FirstOrDefault();
            if (declare == null)
            {
                throw new BusinessException("Không tìm thấy thông tin TBSS để copy");
            }
            if (declareDetail == null)
            {
                throw new BusinessException("Không tìm thấy thông tin chi tiết TBSS để copy");
            }
            // The report date and error text are cleared and both rows reset to status 0 before
            // they are handed to Add and saved in one SaveChanges.
            declare.NTBao = null;
            declare.MTLoi = null;
            declare.Status = 0;
            declareDetail.Status = 0;
            _declaration300DAL.Add(declare);
            _declaration300DetailDAL.Add(declareDetail);
            SaveChanges();
        }
    }
}
