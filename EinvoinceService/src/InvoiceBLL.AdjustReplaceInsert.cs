/*
 * Saves changes for invoice workflows: a new document for a related process, which retires the
 * process's earlier documents, new adjusting or replacing invoices linked to an old invoice, and
 * refreshed draft invoices taking release-notice and template data. Each writer stages changes on
 * its DAL objects and then persists them with SaveChanges. The process and adjust/replace writers
 * run inside a TransactionScope, so any exception before Complete leaves the scope uncommitted
 * when it is disposed. The model objects passed in are also written back with the generated ids,
 * numbers and stamps, so callers read results from their own arguments.
 */
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using AutoMapper;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        #region "Invoice Related Pocess"
        /// <summary>
        /// Looks up existing documents and the process by the processId parameter, while the new
        /// row takes its ProcessID from doc; the two are expected to agree. After the call, doc.Id
        /// holds the id of the newly added row.
        /// </summary>
        public void UpdateExternalInvoiceRelatedProcessDoc(ExternalInvoiceRelatedProcessDocModel doc, int processId = 0, int customerId = 0)
        {
            using (TransactionScope tran = new TransactionScope())
            {
                ExternalInvoiceRelatedProcessDoc docNew = new ExternalInvoiceRelatedProcessDoc();
                //add new item
                //Lấy ra những văn bản theo quy trình ở bảng EXTERNAL_INVOICE_RELATED_PROCESS_DOC
                var entity = externalInvoiceRelatedProcessDocDAL.GetAll().Where(e => e.ProcessID == processId).ToList();
                // Carries whichever stamp applies, creation or modification, to the process row
                // below. Example: the first document for a process leaves ModifiedBy/ModifiedDate
                // on the doc unset and copies doc.CreateBy and doc.CreateDate onto the process.
                int? modifiedBy = 0;
                DateTime? modifiedDate = null;
                // No earlier document for this process means this is the first one, so only the
                // creation fields are filled on the new row.
                if (entity.Count() < 1)
                {
                    docNew.CreateBy = modifiedBy = doc.CreateBy;
                    docNew.CreateDate = modifiedDate = doc.CreateDate;
                }
                else//update old item
                {
                    foreach (var item in entity)
                    {
                        //Cập nhật trạng thái của toàn bộ văn bản thuộc quy trình luân chuyển là ngưng sử dụng
                        item.Status = 5;
                        // Old rows are staged here and saved by the same SaveChanges as the new
                        // row, so the retire and the insert commit or roll back together.
                        externalInvoiceRelatedProcessDocDAL.Update(item);
                    }

                    docNew.ModifiedBy = modifiedBy = doc.ModifiedBy;
                    docNew.ModifiedDate = modifiedDate = doc.ModifiedDate;
                }

                // Fields are copied one by one, so a field added to the model is not stored unless
                // it is also assigned here.
                docNew.ProcessID = doc.ProcessID;
                docNew.Title = doc.Title;
                docNew.DocumentNo = doc.DocumentNo;
                docNew.Date = doc.Date;
                docNew.CompanyName = doc.CompanyName;
                docNew.CompanyAddress = doc.CompanyAddress;
                docNew.CompanyTaxcode = doc.CompanyTaxcode;
                docNew.CompanyPhone = doc.CompanyPhone;
                docNew.CompanyRep = doc.CompanyRep;
                docNew.RepPosition = doc.RepPosition;

                docNew.CusCompanyName = doc.CusCompanyName;
                docNew.CusCompanyAddress = doc.CusCompanyAddress;
                docNew.CusCompanyTaxcode = doc.CusCompanyTaxcode;
                docNew.CusCompanyPhone = doc.CusCompanyPhone;
                docNew.CusCompanyRep = doc.CusCompanyRep;
                docNew.CusRepPosition = doc.CusRepPosition;

                docNew.Period = doc.Period;
                docNew.Reasons = doc.Reasons;
                docNew.Before = doc.Before;
                docNew.After = doc.After;

                docNew.CompanyEmail = doc.CompanyEmail;
                docNew.ContractName = doc.ContractName;
                docNew.Status = doc.Status;
                docNew.SellerSignDate = doc.SellerSignDate;
                docNew.BuyerSignDate = doc.BuyerSignDate;
                docNew.SignedXML = doc.SignedXML;
                docNew.ReportURL = doc.ReportURL;
                docNew.CusEmail = doc.CusEmail;
                externalInvoiceRelatedProcessDocDAL.Add(docNew);

                //Cập nhật lại trạng thái cho quy trình EXTERNAL_INVOICE_RELATED_PROCESS
                var process = externalInvoiceRelatedProcessDAL.GetAll().Where(e => e.CustomerID == customerId && e.Id == processId).FirstOrDefault();
                // A process that is not the customer's stops the call before anything is saved,
                // as in AddExternalInvoiceRelatedProcessDoc.
                if (process == null)
                {
                    throw new BusinessException("Không tìm thấy quy trình hóa đơn từ NCC khác");
                }
                // The process takes the status of the document just written, keeping the two
                // tables in step.
                process.Status = doc.Status;
                process.ModifiedBy = modifiedBy;
                process.ModifiedDate = modifiedDate;
                externalInvoiceRelatedProcessDAL.Update(process);

                // SaveChanges runs before Complete; the process-not-found check above throws
                // before either, so nothing from this call is written in that case.
                this.SaveChanges();
                //Submit the scope.
                tran.Complete();

                //Set return value
                doc.Id = docNew.Id;
            }//TransactionScope
        }
        #endregion

        #region "Invoice Related: Adjust, Replace"
        /// <summary>
        /// Creates the adjusting invoice through InsertInvoice, flags the old invoice as adjusted,
        /// and writes a tblAdjustedInvoice row linking the two. Returns the new invoice id and
        /// fills adjustInvoice with the link row's id and derived values.
        /// </summary>
        public long InsertNewAdjustedInvoice(InvoiceModel invoice, int userId, long oldInvoiceId, int oldInvoiceNo, AdjustedInvoiceModel adjustInvoice, List<InvoiceDetailModel> details = null)
        {
            using (TransactionScope tran = new TransactionScope())
            {
                //Add or Update basic info of invoice
                var dbInvoiceDraft = mapper.Map<InvoiceModel, tblIvoice>(invoice);
                // The mapped copy above is taken before these fields change and is used only for
                // its CustomerID. IsAdjusted 2 marks the new invoice as the adjusting one; the old
                // invoice gets 1 below.
                invoice.IvoiceAdjustedId = oldInvoiceId;
                invoice.IsAdjusted = 2;
                invoice.RelatedExternalInvoiceId = null;

                // The invoice is read back after insert so the link row gets the stored Id,
                // InvoiceNumber and CustomerID rather than values from the input model.
                var newInvoiceId = this.InsertInvoice(invoice, dbInvoiceDraft.CustomerID, userId, details, false, false);
                var newInvoiceModel = this.GetInvoice(newInvoiceId, dbInvoiceDraft.CustomerID);

                //Set relationship to Old Invoice
                var oldInvoice = (from inv in invoiceDAL.GetAll()
                                  where inv.Id == oldInvoiceId
                                  select inv).FirstOrDefault();
                // An oldInvoiceId that matches no row leaves oldInvoice null, so this line throws
                // and the scope is never completed.
                oldInvoice.IsAdjusted = 1;
                invoiceDAL.Update(oldInvoice);

                //Add new Adjust Invoice
                var dbAdjustInvoice = new tblAdjustedInvoice();
                // Each chained assignment writes the same value to the database row and to the
                // caller's model, so adjustInvoice mirrors what is stored.
                dbAdjustInvoice.InvoiceId = adjustInvoice.InvoiceId = oldInvoiceId;
                dbAdjustInvoice.NoticeissuedId = adjustInvoice.NoticeissuedId;
                dbAdjustInvoice.InvoiceNumber = adjustInvoice.InvoiceNumber = oldInvoiceNo;
                dbAdjustInvoice.AdjustedInvoiceId = adjustInvoice.AdjustedInvoiceId = newInvoiceModel.Id;
                dbAdjustInvoice.AdjustedInvoiceNumber = adjustInvoice.AdjustedInvoiceNumber = newInvoiceModel.InvoiceNumber;
                dbAdjustInvoice.AdjustedNoticeissuedId = adjustInvoice.AdjustedNoticeissuedId;
                dbAdjustInvoice.AdjustedUrl = adjustInvoice.AdjustedUrl;
                dbAdjustInvoice.CustomerID = adjustInvoice.CustomerID = newInvoiceModel.CustomerID;
                dbAdjustInvoice.CreateBy = adjustInvoice.CreateBy = userId;
                dbAdjustInvoice.CreateDate = adjustInvoice.CreateDate = this.Now;
                // New link rows always start with status 1.
                dbAdjustInvoice.Status = adjustInvoice.Status = 1;
                dbAdjustInvoice.AdjustedContent = adjustInvoice.AdjustedContent;

                dbAdjustInvoice.Type = adjustInvoice.Type;
                dbAdjustInvoice.DocumentNo = adjustInvoice.DocumentNo;
                dbAdjustInvoice.BeforeAdjust = adjustInvoice.BeforeAdjust;
                dbAdjustInvoice.AfterAdjust = adjustInvoice.AfterAdjust;
                adjustedInvoiceDAL.Add(dbAdjustInvoice);

                // One SaveChanges persists the old invoice flag and the link row; Complete follows
                // only if it succeeds.
                this.SaveChanges();

                //Submit the scope.
                tran.Complete();

                //Set return value
                adjustInvoice.Id = dbAdjustInvoice.Id;
                // The caller gets the new invoice id as the return value, while adjustInvoice.Id
                // carries the id of the link row.
                return newInvoiceModel.Id;
            }//TransactionScope
        }

        /// <summary>
        /// Same flow as the adjust path, using the IsChange/IvoiceChangeId fields and a
        /// tblInvoiceReplace link row: the new invoice gets IsChange 2 and the old one IsChange 1.
        /// </summary>
        public long InsertNewReplaceInvoice(InvoiceModel invoice, int userId, long oldInvoiceId, int oldInvoiceNo, ReplacedInvoiceModel replaceInvoice, List<InvoiceDetailModel> details = null)
        {
            using (TransactionScope tran = new TransactionScope())
            {
                //Add or Update basic info of invoice
                var dbInvoiceDraft = mapper.Map<InvoiceModel, tblIvoice>(invoice);
                // As in the adjust path, the mapped draft above is taken before these changes and
                // serves only to supply CustomerID.
                invoice.IvoiceChangeId = oldInvoiceId;
                invoice.IsChange = 2;
                invoice.RelatedExternalInvoiceId = null;

                // Reloaded after insert so ReplaceInvoiceId and ReplaceInvoiceNumber below come
                // from the stored invoice.
                var newInvoiceId = this.InsertInvoice(invoice, dbInvoiceDraft.CustomerID, userId, details, false, false);
                var newInvoiceModel = this.GetInvoice(newInvoiceId, dbInvoiceDraft.CustomerID);

                //Set relationship to Old Invoice
                var oldInvoice = (from inv in invoiceDAL.GetAll()
                                  where inv.Id == oldInvoiceId
                                  select inv).FirstOrDefault();
                // An unknown oldInvoiceId leaves oldInvoice null, so this line throws before
                // anything is saved or completed.
                oldInvoice.IsChange = 1;

                //Add new Replace Invoice
                var dbReplaceInvoice = new tblInvoiceReplace();
                // The chained assignments fill replaceInvoice with the same values as the stored
                // row, giving the caller the old and new ids and numbers.
                dbReplaceInvoice.InvoiceId = replaceInvoice.InvoiceId = oldInvoiceId;
                dbReplaceInvoice.InvoiceNumber = replaceInvoice.InvoiceNumber = oldInvoiceNo;
                dbReplaceInvoice.NoticeissuedId = replaceInvoice.NoticeissuedId;
                dbReplaceInvoice.ReplaceNoticeissuedId = replaceInvoice.ReplaceNoticeissuedId;
                dbReplaceInvoice.ReplaceUrl = replaceInvoice.ReplaceUrl;
                dbReplaceInvoice.CustomerID = replaceInvoice.CustomerID = newInvoiceModel.CustomerID;
                dbReplaceInvoice.ReplaceInvoiceId = replaceInvoice.ReplaceInvoiceId = newInvoiceModel.Id;
                dbReplaceInvoice.ReplaceInvoiceNumber = replaceInvoice.ReplaceInvoiceNumber = newInvoiceModel.InvoiceNumber;
                dbReplaceInvoice.CreateBy = replaceInvoice.CreateBy = userId;
                dbReplaceInvoice.CreateDate = replaceInvoice.CreateDate = this.Now;
                dbReplaceInvoice.Status = replaceInvoice.Status = 1;
                dbReplaceInvoice.ReplaceContent = replaceInvoice.ReplaceContent;

                dbReplaceInvoice.DocumentNo = replaceInvoice.DocumentNo;
                replaceInvoiceDAL.Add(dbReplaceInvoice);

                this.SaveChanges();

                //Submit the scope.
                tran.Complete();

                //Set return value
                replaceInvoice.Id = dbReplaceInvoice.Id;
                return newInvoiceModel.Id;
            }//TransactionScope
        }

        #endregion

        #region "Invoice Draft"
        /// <summary>
        /// Refreshes the selected drafts of one customer with the symbol of a release notice, the
        /// notice's invoice template and the customer template's code. Runs without a
        /// TransactionScope; each missing lookup throws a BusinessException before any draft is
        /// changed.
        /// </summary>
        public void UpdateExpireSymbolDraft(int customerId = 0, int noticeId = 0, long[] ids = null,int userId = 0)
        {
            //Update invoice draft info
            var invoiceDrafts = InvoiceDraftDAL.GetAll().Where(e => e.CustomerID == customerId && ids.Contains(e.Id)).ToArray();
            // Ids that do not belong to this customer are skipped; the call only fails when none
            // match. Example: ids {5, 9} where only draft 5 belongs to the customer updates draft
            // 5 alone.
            if (invoiceDrafts.Length < 1)
            {
                throw new BusinessException("Không tìm thấy thông tin hóa đơn nháp để xóa");
            }

            //Notice
            var notice = noticeissuedDAL.GetAll().Where(e => e.Id == noticeId && e.Status == 2).FirstOrDefault();
            if (notice == null)
            {
                throw new BusinessException("Không tìm thấy thông tin thông báo phát hành");
            }

            // The chain runs notice → IvoiceTemptId → template row → CusivoiceTemptId → customer
            // template; each link must exist.
            var customerSample = invoiceTemptDAL.GetAll().Where(e => e.Id == notice.IvoiceTemptId).FirstOrDefault();
            if (customerSample == null)
            {
                throw new BusinessException("Không tìm thấy thông tin mẫu hóa đơn của thông báo phát hành");
            }

            var customerTempt = cusInvoiceTemptDAL.GetAll().Where(e => e.Id == customerSample.CusivoiceTemptId).FirstOrDefault();
            if (customerTempt == null)
            {
                throw new BusinessException("Không tìm thấy thông tin mẫu hóa đơn");
            }

            // One timestamp is taken before the loop, so every draft in the batch gets the same
            // ModifiedDate and DateofInvoice.
            var now = DateTime.Now;
            foreach (var invoice in invoiceDrafts)
            {
                invoice.NoticeissuedId = notice.Id;
                invoice.Symbol = CGlobal.ToStringEmpty(notice.Symbol);

                invoice.TemptCode = customerSample.TemptCode;
                invoice.Img = CGlobal.ToStringEmpty(customerSample.Img);
                invoice.Img2 = CGlobal.ToStringEmpty(customerSample.img2);
                invoice.Img3 = CGlobal.ToStringEmpty(customerSample.img3);
                invoice.SellerCompanyName = CGlobal.ToStringEmpty(customerSample.Name);
                invoice.SellerCompanyAddress = CGlobal.ToStringEmpty(customerSample.Address);
                invoice.SellerFax = CGlobal.ToStringEmpty(customerSample.Fax);
                invoice.SellerPhoneNumber = CGlobal.ToStringEmpty(customerSample.PhoneNumber);
                invoice.SellerEmail = CGlobal.ToStringEmpty(customerSample.Email);
                invoice.SellerWebsite = CGlobal.ToStringEmpty(customerSample.Website);
                invoice.SellerBank = CGlobal.ToStringEmpty(customerSample.Bank);
                invoice.SellerAccBank = CGlobal.ToStringEmpty(customerSample.AccBank);
                invoice.SellerTaxCode = CGlobal.ToStringEmpty(customerSample.Taxcode);

                invoice.ModifiedBy = userId;
                invoice.ModifiedDate = now;
                invoice.DateofInvoice = now;

                // The invoice code comes from the customer template, while the seller details and
                // images above come from the notice's template row.
                invoice.InvoiceCode = CGlobal.ToStringEmpty(customerTempt.Code);
            }

            // Names the properties handed to BulkUpdate; a property set in the loop but missing
            // here is not among those passed, so names must match the draft properties exactly.
            string[] UpdatedPros = new string[] {
                    "NoticeissuedId", "Symbol"
                , "TemptCode", "Img", "Img2", "Img3", "SellerCompanyName", "SellerCompanyAddress", "SellerFax", "SellerPhoneNumber", "SellerEmail", "SellerWebsite", "SellerBank", "SellerAccBank", "SellerTaxCode",
                "ModifiedBy", "ModifiedDate","InvoiceCode","DateofInvoice"};
            // Arguments are the changed drafts, the table name, the key column and the property
            // list above.
            InvoiceDraftDAL.BulkUpdate(invoiceDrafts, "InvoiceDraft", "Id", UpdatedPros);

            this.SaveChanges();
        }

        #endregion


        /// <summary>
        /// Reports UTF-8 as its Encoding. An XmlWriter created over it therefore writes
        /// encoding="utf-8" in the XML declaration instead of the UTF-16 that a plain StringWriter
        /// reports.
        /// </summary>
        public class UTF8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }
    }
}
