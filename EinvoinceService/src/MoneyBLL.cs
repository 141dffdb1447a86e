/*
 * Exposes business operations for two configuration tables, currency rounding settings and payment
 * terms, over data-access objects built from the base class's DatabaseFactory. Read methods
 * project entities into MoneyModel or PaymentTermsModel and mostly return deferred IQueryable
 * results, so filtering and paging run when the caller enumerates. Write methods change entities
 * through a DAL and then call the base SaveChanges to persist them. Deleting a payment term first
 * checks the invoice and invoice-draft tables, which is why those two DALs are held here as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using AutoMapper;
using System.Transactions;

namespace Einvoince.Service
{
    public class MoneyBLL : BLLBase
    {
        private ItblPaymentTermsDAL paymentTermsDAL;
        private ItblConfigMoneyDAL moneyDAL;
        private ItblIvoiceDAL invoiceDAL;
        private IInvoiceDraftDAL invoiceDraftDAL;
        /// <summary>
        /// All four DALs share the DatabaseFactory from BLLBase, built from the given connection
        /// string, so their changes are persisted by this object's SaveChanges.
        /// </summary>
        public MoneyBLL(string connectionString = "") : base(connectionString)
        {
            paymentTermsDAL = new tblPaymentTermsDAL(DatabaseFactory);
            moneyDAL = new tblConfigMoneyDAL(DatabaseFactory);
            invoiceDAL = new tblIvoiceDAL(DatabaseFactory);
            invoiceDraftDAL = new InvoiceDraftDAL(DatabaseFactory);
        }

        public IQueryable<PaymentTermsModel> GetTerms()
        {
            var terms = paymentTermsDAL.GetAll().Select(e => new PaymentTermsModel() { Id = e.Id, PaymentTermCode = e.PaymentTermCode, PaymentTermName = e.PaymentTermName, PaymentTermXMLName = e.PaymentTermXMLName, Status = e.Status });
            return terms;
        }

        /// <summary>
        /// Each filter applies only when its argument differs from the default, and active filters
        /// are ANDed. For example, status = 0 keeps only rows with Status 0, while the default -1
        /// skips the status filter. A call with no arguments returns every term.
        /// </summary>
        public IQueryable<PaymentTermsModel> GetPaymentsTerms(string paymentTermName = "", string paymentTermCode="", int id = 0, int status = -1)
        {
            var list = paymentTermsDAL.GetAll();
            if (!string.IsNullOrEmpty(paymentTermName))
            {
                list = list.Where(e => e.PaymentTermName == paymentTermName);
            }
            if (!string.IsNullOrEmpty(paymentTermCode))
            {
                list = list.Where(e => e.PaymentTermCode == paymentTermCode);
            }
            if (id > 0)
            {
                list = list.Where(e => e.Id == id);
            }
            if (status > -1)
            {
                list = list.Where(e => e.Status == status);
            }
            var terms = list.Select(e => new PaymentTermsModel() { Id = e.Id, PaymentTermCode = e.PaymentTermCode, PaymentTermName = e.PaymentTermName, PaymentTermXMLName = e.PaymentTermXMLName, Status = e.Status });
            return terms;
        }

        /// <summary>
        /// Returns null when no term has this code. With duplicate codes it returns the first
        /// match, and no ordering is applied to fix which one that is.
        /// </summary>
        public PaymentTermsModel GetTermByCode(string Code)
        {
            var model = paymentTermsDAL.GetAll().Where(e => e.PaymentTermCode == Code).Select(e => new PaymentTermsModel()
            {
                Id = e.Id,
                PaymentTermCode = e.PaymentTermCode,
                PaymentTermName = e.PaymentTermName,
                PaymentTermXMLName = e.PaymentTermXMLName,
                Status = e.Status,
            }).FirstOrDefault();
            return model;
        }

        /// <summary>
        /// Runs the query at once and returns a materialized list. Unlike GetConfigMoneyById, this
        /// projection does not set RoundProductQuantity.
        /// </summary>
        public List<MoneyModel> GetListMoney()
        {
            var moneys = moneyDAL.GetAll()
                .Select(e => new MoneyModel()
                {
                    Id = e.Id,
                    Code = e.Code,
                    Name = e.Name,
                    Description = e.Description,
                    RoundAmountAfterTax = e.RoundAmountAfterTax,
                    RoundAmountBeforeTax = e.RoundAmountBeforeTax,
                    RoundAmountProduct = e.RoundAmountProduct,
                    RoundAmountTax = e.RoundAmountTax,
                    RoundProductPrice = e.RoundProductPrice,
                    SplitNgan = e.SplitNgan,
                    SplitThapPhan = e.SplitThapPhan,
                    DonViLe = e.DonViLe,
                })
                .ToList();
            return moneys;
        }

        /// <summary>
        /// Only Code is filled on each model, and every other property keeps its default value.
        /// </summary>
        public List<MoneyModel> GetMoneyCodes()
        {
            var moneys = moneyDAL.GetAll()
                .Select(e => new MoneyModel()
                {
                    Code = e.Code,
                })
                .ToList();
            return moneys;
        }

        public MoneyModel GetConfigMoneyById(int Id)
        {
            var moneyConfig = moneyDAL.GetAll().Where(e => e.Id == Id).Select(e => new MoneyModel()
            {
                Id = e.Id,
                Code = e.Code,
                Name = e.Name,
                Description = e.Description,
                RoundAmountAfterTax = e.RoundAmountAfterTax,
                RoundAmountBeforeTax = e.RoundAmountBeforeTax,
                RoundAmountProduct = e.RoundAmountProduct,
                RoundAmountTax = e.RoundAmountTax,
                RoundProductPrice = e.RoundProductPrice,
                SplitNgan = e.SplitNgan,
                SplitThapPhan = e.SplitThapPhan,
                DonViLe = e.DonViLe,
                RoundProductQuantity = e.RoundProductQuantity,
            })
            .FirstOrDefault();
            return moneyConfig;
        }

        /// <summary>
        /// The new row's Id is copied back onto the caller's model after SaveChanges, so the caller
        /// sees the Id as it stands once saved.
        /// </summary>
        public void InsertConfigMoney(MoneyModel model)
        {
            var entity = new tblConfigMoney();
            entity.Code = model.Code;
            entity.Name = model.Name;
            entity.RoundAmountAfterTax = model.RoundAmountAfterTax;
            entity.RoundAmountBeforeTax = model.RoundAmountBeforeTax;
            entity.RoundAmountProduct = model.RoundAmountProduct;
            entity.RoundAmountTax = model.RoundAmountTax;
            entity.RoundProductPrice = model.RoundProductPrice;
            entity.RoundProductQuantity = model.RoundProductQuantity;
            entity.SplitNgan = model.SplitNgan;
            entity.SplitThapPhan = model.SplitThapPhan;
            entity.Description = model.Description;
            entity.DonViLe = model.DonViLe;
            moneyDAL.Add(entity);
            SaveChanges();
            //update model
            model.Id = entity.Id;
        }

        /// <summary>
        /// Looks up the row by model.Id and overwrites every configurable field, Code included,
        /// with the model's values before saving.
        /// </summary>
        public void UpdateConfigMoney(MoneyModel model)
        {
            var moneyConfig = moneyDAL.GetAll().Where(e => e.Id == model.Id)
            .FirstOrDefault();
            moneyConfig.Code = model.Code;
            moneyConfig.Name = model.Name;
            moneyConfig.Description = model.Description;
            moneyConfig.RoundAmountAfterTax = model.RoundAmountAfterTax;
            moneyConfig.RoundAmountBeforeTax = model.RoundAmountBeforeTax;
            moneyConfig.RoundAmountProduct = model.RoundAmountProduct;
            moneyConfig.RoundAmountTax = model.RoundAmountTax;
            moneyConfig.RoundProductPrice = model.RoundProductPrice;
            moneyConfig.RoundProductQuantity = model.RoundProductQuantity;
            moneyConfig.SplitNgan = model.SplitNgan;
            moneyConfig.SplitThapPhan = model.SplitThapPhan;
            moneyConfig.DonViLe = model.DonViLe;
            moneyDAL.Update(moneyConfig);
            SaveChanges();
        }

        /// <summary>
        /// Throws BusinessException when no row has this Id. Unlike DeletePaymentTerm, it does not
        /// check whether anything still uses the configuration.
        /// </summary>
        public void DeleteConfigById(int Id)
        {
            var moneyConfig = moneyDAL.GetAll().Where(e => e.Id == Id).FirstOrDefault();
            if (moneyConfig == null)
            {
                throw new BusinessException("Không tìm thấy cấu hình tiền tệ");
            }
            moneyDAL.Delete(moneyConfig);
            SaveChanges();
        }

        /// <summary>
        /// An empty or null code returns all rows. This projection omits RoundProductQuantity.
        /// </summary>
        public IQueryable<MoneyModel> GetConfigMoneyByInfo(string code = "")
        {
            var list = moneyDAL.GetAll();
            if (!string.IsNullOrEmpty(code))
            {
                list = list.Where(e => e.Code == code);
            }
            var configMoney = list.Select(e => new MoneyModel() {
                Id = e.Id,
                Code = e.Code,
                Name = e.Name,
                RoundAmountAfterTax = e.RoundAmountAfterTax,
                RoundAmountBeforeTax = e.RoundAmountBeforeTax,
                RoundAmountProduct = e.RoundAmountProduct,
                RoundAmountTax = e.RoundAmountTax,
                RoundProductPrice = e.RoundProductPrice,
                SplitNgan = e.SplitNgan,
                SplitThapPhan = e.SplitThapPhan,
                Description = e.Description,
                DonViLe = e.DonViLe
            });
            return configMoney;
        }

        /// <summary>
        /// A skip or take of 0 or less means no limit on that side.
        /// </summary>
        public IQueryable<MoneyModel> GetConfigMoneyWithPaging(out int total, int skip = 0, int take = 0)
        {
            var query = moneyDAL.GetAll().Select(money => new MoneyModel()
            {
                Id = money.Id,
                Code = money.Code,
                Name = money.Name,
                Description = money.Description,
                RoundAmountAfterTax = money.RoundAmountAfterTax,
                RoundAmountBeforeTax = money.RoundAmountBeforeTax,
                RoundAmountProduct = money.RoundAmountProduct,
                RoundAmountTax = money.RoundAmountTax,
                RoundProductPrice = money.RoundProductPrice,
                SplitNgan = money.SplitNgan,
                SplitThapPhan = money.SplitThapPhan,
                DonViLe = money.DonViLe,
                RoundProductQuantity = money.RoundProductQuantity,
            });
            // Ordering is applied before Skip/Take so pages are stable by descending Id. For
            // example, skip = 20 and take = 10 yields the 21st to 30th highest Ids.
            query = query.OrderByDescending(e => e.Id);
            // The count runs immediately on the ordered but unpaged query, so total is the full
            // row count and not the page size.
            total = query.Select(e => e.Id).Count();
            if (skip > 0)
            {
                query = query.Skip(skip);
            }
            if (take > 0)
            {
                query = query.Take(take);
            }
            return query;
        }



        /**
         * Quản lý hình thức thanh toán
         **/
        public IQueryable<PaymentTermsModel> GetPaymentTermWithPaging(out int total, int skip = 0, int take = 0)
        {
            var query = paymentTermsDAL.GetAll().Select(paymentTerm => new PaymentTermsModel()
            {
                Id = paymentTerm.Id,
                PaymentTermCode = paymentTerm.PaymentTermCode,
                PaymentTermName = paymentTerm.PaymentTermName,
                PaymentTermXMLName = paymentTerm.PaymentTermXMLName,
                Status = paymentTerm.Status
            });
            // The same paging scheme as GetConfigMoneyWithPaging: newest Id first, total counted
            // before Skip/Take, and non-positive skip or take leaves that side unbounded.
            query = query.OrderByDescending(e => e.Id);
            total = query.Select(e => e.Id).Count();
            if (skip > 0)
            {
                query = query.Skip(skip);
            }
            if (take > 0)
            {
                query = query.Take(take);
            }
            return query;
        }

        /// <summary>
        /// The Id is written back to the model after SaveChanges, as in InsertConfigMoney.
        /// </summary>
        public void InsertPaymentTerm(PaymentTermsModel model)
        {
            var entity = new tblPaymentTerms();
            entity.PaymentTermCode = model.PaymentTermCode;
            entity.PaymentTermName = model.PaymentTermName;
            entity.PaymentTermXMLName = model.PaymentTermXMLName;
            entity.Status = model.Status;
            paymentTermsDAL.Add(entity);
            SaveChanges();
            //update model
            model.Id = entity.Id;
        }

        /// <summary>
        /// PaymentTermCode is not copied from the model, so the stored code stays as it was.
        /// Invoices and drafts that hold that code therefore still match it in DeletePaymentTerm.
        /// </summary>
        public void UpdatePaymentTerm(PaymentTermsModel model)
        {
            var entity = paymentTermsDAL.GetAll().Where(e => e.Id == model.Id).FirstOrDefault();
            entity.PaymentTermName = model.PaymentTermName;
            entity.PaymentTermXMLName = model.PaymentTermXMLName;
            entity.Status = model.Status;
            paymentTermsDAL.Update(entity);
            SaveChanges();
        }

        /// <summary>
        /// Sets Status to 1 for activeIds and 0 for deactiveIds, then saves once. Ids that match no
        /// row are skipped silently. An id present in both arrays is activated first and then
        /// deactivated, so it ends with Status 0.
        /// </summary>
        public void UpdateStatusPaymentTerm(int[] activeIds = null, int[] deactiveIds = null)
        {
            // Null arrays are replaced by empty ones so the Contains calls in the query below
            // never see null.
            var activeList = activeIds ?? new int[0];
            var deactiveList = deactiveIds ?? new int[0];
            var query = paymentTermsDAL.GetAll()
                .Where(e => activeList.Contains(e.Id) || deactiveList.Contains(e.Id));
            // When no listed Id exists, or both arrays are null or empty, nothing is updated and
            // SaveChanges is not called.
            if (query.Any())
            {
                if (activeIds != null && activeIds.Length > 0)
                {
                    foreach (int id in activeIds)
                    {
                        // query is deferred, so each FirstOrDefault re-runs the Id filter with
                        // this extra condition instead of reading a preloaded list.
                        var termActive = query.FirstOrDefault(e => e.Id == id);
                        if (termActive != null)
                        {
                            termActive.Status = 1;
                            paymentTermsDAL.Update(termActive);
                        }
                    }
                }
                if (deactiveIds != null && deactiveIds.Length > 0)
                {
                    foreach (int id in deactiveIds)
                    {
                        var termDeactive = query.FirstOrDefault(e => e.Id == id);
                        if (termDeactive != null)
                        {
                            termDeactive.Status = 0;
                            paymentTermsDAL.Update(termDeactive);
                        }
                    }
                }
                if(activeIds != null || deactiveIds != null)
                {
                    SaveChanges();
                }
                
            }
        }

        /// <summary>
        /// Refuses to delete when no term has this id. It also refuses when any invoice or invoice
        /// draft stores the term's code in its PaymentTerm field, and both checks throw
        /// BusinessException.
        /// </summary>
        public void DeletePaymentTerm(int id = 0)
        {
            var paymentTerms = paymentTermsDAL.GetById(id);
            if(paymentTerms == null)
            {
                throw new BusinessException("Không tìm thấy thông tin cấu hình hình thức thanh toán để xóa");
            }
            // Invoices link to a payment term by its code, not its Id, so the usage check compares
            // PaymentTerm to the loaded term's PaymentTermCode.
            var listInvoice = invoiceDAL.GetAll().Where(e => e.PaymentTerm == paymentTerms.PaymentTermCode);
            var listInvoiceDraft = invoiceDraftDAL.GetAll().Where(e => e.PaymentTerm == paymentTerms.PaymentTermCode);
            if (listInvoice.Any() || listInvoiceDraft.Any())
            {
                throw new BusinessException("Cấu hình hình thức thanh toán đang được sử dụng");
            }
            // Deletes by an Id predicate through the DAL rather than passing the loaded entity.
            paymentTermsDAL.Delete(e => e.Id == id);
            SaveChanges();
        }
    }
}
