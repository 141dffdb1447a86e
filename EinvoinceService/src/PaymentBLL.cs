/*
 * Reads and writes payment data through three data-access objects: payment methods (read only),
 * incoming payments (paged search, lookup by transaction, insert and update), and payment records
 * (lookup and update). Every write follows one pattern: load or build the entity, copy fields from
 * the model, hand it to the DAL, then call the inherited SaveChanges. The update methods look the
 * row up first and do nothing when it is absent.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Einvoince.Service
{
    public class PaymentBLL : BLLBase
    {
        private IPaymentIncomingDAL paymentIncomingDAL;
        private IPaymentMethodDAL paymentMethodDAL;
        private IPaymentRecordsDAL recordsDAL;
        /// <summary>
        /// All three DAL objects share the DatabaseFactory created by the base constructor from the
        /// given connection string.
        /// </summary>
        public PaymentBLL(string connectionString = "")
            : base(connectionString)
        {
            paymentIncomingDAL = new PaymentIncomingDAL(DatabaseFactory);
            paymentMethodDAL = new PaymentMethodDAL(DatabaseFactory);
            recordsDAL = new PaymentRecordsDAL(DatabaseFactory);
        }
        public List<PaymentMethodModel> GetListPaymentMethod()
        {
            // Sorted by the CreatedBy value in descending order; the whole table is returned with
            // no IsActive filter.
            return paymentMethodDAL.GetAll().OrderByDescending(s => s.CreatedBy).Select(e => new PaymentMethodModel()
            {
                PaymentMethodID = e.PaymentMethodID,
                AccountHolderName = e.AccountHolderName,
                BankName = e.BankName,
                AccountNumber = e.AccountNumber,
                MethodName= e.MethodName,
                Description = e.Description,
                IsActive = e.IsActive,
                CreatedDate = e.CreatedDate,
                CreatedBy = e.CreatedBy,
                UpdatedOn = e.UpdatedOn,
                UpdatedBy = e.UpdatedBy
            }).ToList();
        }

        /// <summary>
        /// Each filter is applied only when it is set: FDate and TDate are inclusive bounds on
        /// PaymentDate, and a status of 0 or below means any IncomingStatus.
        /// </summary>
        public List<PaymentIncomingModel> GetListPaymentIncoming(out int total, int pageIndex, int pageSize, DateTime? FDate = null, DateTime? TDate = null, int status = 0)
        {
            var entries = paymentIncomingDAL.GetAll();
            if (FDate != null)
            {
                entries = entries.Where(e => e.PaymentDate >= FDate);
            }
            if (TDate != null)
            {
                entries = entries.Where(e => e.PaymentDate <= TDate);
            }
            if (status > 0)
            {
                entries = entries.Where(e => e.IncomingStatus == status);
            }
            // total is counted after filtering but before paging, so it reports every match for
            // the pager rather than the size of the returned page.
            total = entries.Count();
            var data = entries.OrderByDescending(s => s.CreatedDate);
            // pageIndex is 1-based: pageIndex 3 with pageSize 20 skips 40 rows. pageIndex 0 skips
            // nothing, and pageSize 0 takes every remaining row.
            if (pageIndex > 0)
                data = data.Skip((pageIndex - 1) * pageSize) as IOrderedQueryable<DAL.PaymentIncoming>;
            if (pageSize > 0)
                data = data.Take(pageSize) as IOrderedQueryable<DAL.PaymentIncoming>;

            return data.Select(model => new PaymentIncomingModel()
            {
                Id = model.ID,
                PaymentFrom = model.PaymentFrom,
                IncomingBankName = model.IncomingBankName,
                IncomingAccountNumber = model.IncomingAccountNumber,
                PaymentDate = model.PaymentDate,
                PaymentAmount = model.PaymentAmount,
                PaymentMethodID = model.PaymentMethodID,
                TransactionID = model.TransactionID,
                PaymentNotes = model.PaymentNotes,
                PaymentID = model.PaymentID,
                IncomingType = model.IncomingType,
                IncomingStatus = model.IncomingStatus,
                CreatedBy = model.CreatedBy,
                CreatedDate = model.CreatedDate,
                UpdatedBy = model.UpdatedBy,
                UpdatedDate = model.UpdatedDate
            }).ToList();
        }
        /// <summary>
        /// Matches TransactionID exactly and returns every matching row, or an empty list when none
        /// match.
        /// </summary>
        public List<PaymentIncomingModel> GetListPaymentIncomingByTransactionID(string transactionID)
        {
            return paymentIncomingDAL.GetAll().Where(e=>e.TransactionID==transactionID).Select(model => new PaymentIncomingModel()
            {
                Id = model.ID,
                PaymentFrom = model.PaymentFrom,
                IncomingBankName = model.IncomingBankName,
                IncomingAccountNumber = model.IncomingAccountNumber,
                PaymentDate = model.PaymentDate,
                PaymentAmount = model.PaymentAmount,
                PaymentMethodID = model.PaymentMethodID,
                TransactionID = model.TransactionID,
                PaymentNotes = model.PaymentNotes,
                PaymentID = model.PaymentID,
                IncomingType = model.IncomingType,
                IncomingStatus = model.IncomingStatus,
                CreatedBy = model.CreatedBy,
                CreatedDate = model.CreatedDate,
                UpdatedBy = model.UpdatedBy,
                UpdatedDate = model.UpdatedDate
            }).ToList();
        }

        /// <summary>
        /// Every field is copied from the model as given, including Id, CreatedBy and CreatedDate;
        /// nothing is stamped here.
        /// </summary>
        public int AddPaymentIncoming(PaymentIncomingModel model)
        {
            var entity = new DAL.PaymentIncoming()
            {
                ID = model.Id,
                PaymentFrom = model.PaymentFrom,
                IncomingBankName = model.IncomingBankName,
                IncomingAccountNumber = model.IncomingAccountNumber,
                PaymentDate = model.PaymentDate,
                PaymentAmount = model.PaymentAmount,
                PaymentMethodID = model.PaymentMethodID,
                TransactionID = model.TransactionID,
                PaymentNotes = model.PaymentNotes,
                PaymentID = model.PaymentID,
                IncomingType = model.IncomingType,
                IncomingStatus = model.IncomingStatus,
                CreatedBy = model.CreatedBy,
                CreatedDate = model.CreatedDate,
                UpdatedBy = model.UpdatedBy,
                UpdatedDate = model.UpdatedDate
            };
            paymentIncomingDAL.Add(entity);
            SaveChanges();
            // ID is read only after SaveChanges, so the returned value is the entity's state once
            // it has been saved.
            return entity.ID;
        }

        /// <summary>
        /// Looks the row up by Id and does nothing when it is missing. CreatedBy and CreatedDate
        /// are not copied, so the original creation stamp is kept.
        /// </summary>
        public void UpdatePaymentIncoming(PaymentIncomingModel model)
        {
            var entity = paymentIncomingDAL.GetAll().FirstOrDefault(e => e.ID == model.Id);
            if (entity != null)
            {
                entity.PaymentFrom = model.PaymentFrom;
                entity.IncomingBankName = model.IncomingBankName;
                entity.IncomingAccountNumber = model.IncomingAccountNumber;
                entity.PaymentDate = model.PaymentDate;
                entity.PaymentAmount = model.PaymentAmount;
                entity.PaymentMethodID = model.PaymentMethodID;
                entity.TransactionID = model.TransactionID;
                entity.PaymentNotes = model.PaymentNotes;
                entity.PaymentID = model.PaymentID;
                entity.IncomingType = model.IncomingType;
                entity.IncomingStatus = model.IncomingStatus;
                entity.UpdatedBy = model.UpdatedBy;
                entity.UpdatedDate = model.UpdatedDate;
                paymentIncomingDAL.Update(entity);
                SaveChanges();
            }
        }

        public List<PaymentRecordsModel> GetPaymentRecord(string transactionId)
        {
            var entry = recordsDAL.GetAll();
            // An empty transactionId returns every payment record; a null one throws
            // NullReferenceException at the Length check.
            if (transactionId.Length > 0)
            {
                entry = entry.Where(s => s.TransactionID == transactionId);
            }
            // Materialises the query with ToList, then converts the entity list through the
            // inherited mapper.
            return mapper.Map<List<PaymentRecords>, List<PaymentRecordsModel>>(entry.ToList());
        }

        /// <summary>
        /// Finds the first record with the model's PaymentID, not its TransactionID. It changes
        /// only the received amount, status, transaction ID and update stamp, and other fields keep
        /// their stored values; when no record matches, nothing changes.
        /// </summary>
        public void UpdatePaymentRecord(PaymentRecordsModel record)
        {
            var entry = recordsDAL.GetAll().FirstOrDefault(e => e.PaymentID == record.PaymentID);
            if(entry!=null)
            {
                entry.ReceivedAmount = record.ReceivedAmount;
                entry.PaymentStatus = record.PaymentStatus;
                entry.TransactionID = record.TransactionID;
                entry.UpdatedBy = record.UpdatedBy;
                entry.UpdatedDate = record.UpdatedDate;
                recordsDAL.Update(entry);
                SaveChanges();
            }
        }
    }
}
