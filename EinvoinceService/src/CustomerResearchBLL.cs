/*
 * Manages invoice-research code settings for customers: it lists them for one customer, for an
 * admin lookup by id, status or code, and as a filtered, paged list, and it inserts, updates and
 * switches their status. Every read left-joins the research rows to customers, so each result
 * carries the customer's tax code and name, or empty strings when no customer matches. The reads
 * return deferred queries, and the paged read also counts the matches before paging. Writes go
 * through customerResearchDAL and are committed by SaveChanges from BLLBase.
 */
using System;
using System.Linq;

namespace Einvoince.Service
{
    using DAL;
    using Domain;

    public class CustomerResearchBLL : BLLBase
    {
        private ICustomerResearchDAL customerResearchDAL;
        private ItblCustomerDAL customerDAL;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connectionString"></param>
        public CustomerResearchBLL(string connectionString = "") : base(connectionString)
        {
            // Both DALs share the base class's DatabaseFactory, so the reads can join their
            // queries and SaveChanges commits the updates made through customerResearchDAL.
            customerResearchDAL = new CustomerResearchDAL(this.DatabaseFactory);
            customerDAL = new tblCustomerDAL(this.DatabaseFactory);
        }

        /// <summary>
        /// Lấy thông tin code tra cứu của khách hàng
        /// </summary>
        /// <param name="CustomerId">id khách hàng</param>
        /// <param name="status"> -1: tất cả, 0: bà đóng, 1: đang hoạt động</param>
        /// <returns></returns>
        public IQueryable<CustomerResearchModel> GetCustomerInvoiceResearch(int CustomerId, int status = -1)
        {
            var customerInvoiceResearches = this.customerResearchDAL.GetAll()
                .Where(e => e.CustomerId == CustomerId);

            // A status of -1 (the default) or any lower value keeps all statuses; 0 or 1 keeps
            // only rows with that status.
            if (status > -1)
            {
                customerInvoiceResearches = customerInvoiceResearches.Where(e => e.Status == status);
            }

            // GroupJoin followed by SelectMany over DefaultIfEmpty is a left outer join. A
            // research row whose CustomerId has no matching customer still appears once, with
            // CustomerTaxcode and CustomerName set to string.Empty rather than read from a null
            // customer.
            var result = customerInvoiceResearches
               .GroupJoin(
                    customerDAL.GetAll(), 
                    customerInvoiceResearch => customerInvoiceResearch.CustomerId, 
                    customer => customer.Id,
                    (customerInvoiceResearch, _customers) => new
                    {
                        customerInvoiceResearch,
                        _customers
                    }
                )
                .SelectMany(
                    v1 => v1._customers.DefaultIfEmpty(),
                    (v1, _customer) => new CustomerResearchModel()
                    {
                        ID = v1.customerInvoiceResearch.ID,
                        Code = v1.customerInvoiceResearch.Code,
                        CustomerId = v1.customerInvoiceResearch.CustomerId,
                        ConnectionString = v1.customerInvoiceResearch.ConnectionString,
                        Status = v1.customerInvoiceResearch.Status,
                        CreateBy = v1.customerInvoiceResearch.CreateBy,
                        CreateDate = v1.customerInvoiceResearch.CreateDate,
                        ModifiedBy = v1.customerInvoiceResearch.ModifiedBy,
                        ModifiedDate = v1.customerInvoiceResearch.ModifiedDate,
                        CustomerTaxcode = _customer != null ? _customer.Taxcode : string.Empty,
                        CustomerName = _customer != null ? _customer.Name : string.Empty
                    }
                );

            // Nothing is queried yet; the join runs when the caller enumerates the result.
            return result;
        }

        /// <summary>
        /// Lấy thông tin code tra cứu của khách hàng, chức năng này Admin xem
        /// </summary>
        /// <param name="id">id cấu hình mã tra cứu</param>
        /// <param name="status"> -1: tất cả, 0: bà đóng, 1: đang hoạt động</param>
        /// <param name="code"></param>
        /// <returns></returns>
        public IQueryable<CustomerResearchModel> GetCustomerInvoiceResearchAdmin(int id = 0, int status = -1, string code = "")
        {
            var customerInvoiceResearches = this.customerResearchDAL.GetAll();

            // Each filter is added only when its argument is set, so a call with all defaults
            // returns every research row.
            if (id > 0)
            {
                customerInvoiceResearches = customerInvoiceResearches.Where(e => e.ID == id);
            }

            if (status > -1)
            {
                customerInvoiceResearches = customerInvoiceResearches.Where(e => e.Status == status);
            }

            // Code must match exactly; null and empty strings both skip this filter.
            if (!String.IsNullOrEmpty(code))
            {
                customerInvoiceResearches = customerInvoiceResearches.Where(e => e.Code == code);
            }
            
            // Uses the same left join and projection as GetCustomerInvoiceResearch, so admin
            // results also include rows that have no matching customer.
            var result = customerInvoiceResearches
               .GroupJoin(
                   customerDAL.GetAll(), 
                   customerInvoiceResearch => customerInvoiceResearch.CustomerId, 
                   customer => customer.Id,
                   (customerInvoiceResearch, _customers) => new
                   {
                       customerInvoiceResearch,
                       _customers
                   }
                )
                .SelectMany(
                    v1 => v1._customers.DefaultIfEmpty(),
                    (v1, _customer) => new CustomerResearchModel()
                    {
                        ID = v1.customerInvoiceResearch.ID,
                        Code = v1.customerInvoiceResearch.Code,
                        CustomerId = v1.customerInvoiceResearch.CustomerId,
                        ConnectionString = v1.customerInvoiceResearch.ConnectionString,
                        Status = v1.customerInvoiceResearch.Status,
                        CreateBy = v1.customerInvoiceResearch.CreateBy,
                        CreateDate = v1.customerInvoiceResearch.CreateDate,
                        ModifiedBy = v1.customerInvoiceResearch.ModifiedBy,
                        ModifiedDate = v1.customerInvoiceResearch.ModifiedDate,
                        CustomerTaxcode = _customer != null ? _customer.Taxcode : string.Empty,
                        CustomerName = _customer != null ? _customer.Name : string.Empty
                    }
                );

            return result;
        }

        /// <summary>
        /// Lấy danh sách cấu hình mã tra cứu 
        /// </summary>
        /// <param name="total"></param>
        /// <param name="skip"></param>
        /// <param name="take"></param>
        /// <param name="customerName"></param>
        /// <param name="taxcode"></param>
        /// <param name="isExactSearch">Thửc hiện tìm chính xác tax code hay không</param>
        /// <returns></returns>
        public IQueryable<CustomerResearchModel> GetCustomerInvoiceResearchWithPaging(out int total, int skip = 0, 
            int take = 0, string customerName = "", string taxcode = "", bool isExactSearch = false)
        {
            var customerInvoiceResearches = this.customerResearchDAL.GetAll();
            var customers = this.customerDAL.GetAll();

            // The join runs first, and the name and tax-code filters are applied to the projected
            // model, because those values come from the customer side.
            var result = customerInvoiceResearches
                .GroupJoin(
                    customers,
                    customerInvoiceResearch => customerInvoiceResearch.CustomerId,
                    customer => customer.Id,
                    (customerInvoiceResearch, _customers) => new
                    {
                        customerInvoiceResearch,
                        _customers
                    }
                )
                .SelectMany(
                    v1 => v1._customers.DefaultIfEmpty(),
                    (v1, _customer) => new CustomerResearchModel()
                    {
                        ID = v1.customerInvoiceResearch.ID,
                        Code = v1.customerInvoiceResearch.Code,
                        CustomerId = v1.customerInvoiceResearch.CustomerId,
                        ConnectionString = v1.customerInvoiceResearch.ConnectionString,
                        Status = v1.customerInvoiceResearch.Status,
                        CreateBy = v1.customerInvoiceResearch.CreateBy,
                        CreateDate = v1.customerInvoiceResearch.CreateDate,
                        ModifiedBy = v1.customerInvoiceResearch.ModifiedBy,
                        ModifiedDate = v1.customerInvoiceResearch.ModifiedDate,
                        CustomerTaxcode = _customer != null ? _customer.Taxcode : string.Empty,
                        CustomerName = _customer != null ? _customer.Name : string.Empty
                    }
                );

            if (!string.IsNullOrEmpty(customerName))
            {
                // Rows without a customer have an empty CustomerName, so a non-empty name search
                // never matches them.
                result = result.Where(e => e.CustomerName.Contains(customerName));
            }

            // With isExactSearch set, the tax code must equal taxcode; otherwise a substring match
            // is used, so taxcode 0101 matches 0101234567. An empty taxcode adds no filter in
            // either case.
            if (!string.IsNullOrEmpty(taxcode) & isExactSearch)
            {
                result = result.Where(e => e.CustomerTaxcode == taxcode);
            }
            else if (!string.IsNullOrEmpty(taxcode) && !isExactSearch)
            {
                result = result.Where(e => e.CustomerTaxcode.Contains(taxcode));
            }

            // Ordering by ID descending before Skip and Take gives the pages a fixed order, with
            // the highest IDs first.
            result = result.OrderByDescending(e => e.ID);
            // total counts every filtered row before paging; for example, 25 matches with skip 10
            // and take 10 give a total of 25 and return rows 11 to 20 in ID-descending order.
            total = result.Count();
            if (skip > 0)
            {
                result = result.Skip(skip);
            }
            // A take of 0 means no limit, so with skip and take both at their defaults every row
            // is returned.
            if (take > 0)
            {
                result = result.Take(take);
            }

            return result;
        }

        /// <summary>
        /// Thực hiện update trạng thái của cấu hình mã tra cứu
        /// </summary>
        /// <param name="activeIds"></param>
        /// <param name="deactiveIds"></param>
        /// <param name="modifyBy"></param>
        public void UpdateStatusCustomerInvoiceResearch(int[] activeIds = null, int[] deactiveIds = null, int modifyBy = 0)
        {
            // Null lists become empty arrays so the Contains checks in the query below can be
            // built when either argument is missing.
            var activeIdList = activeIds ?? new int[0];
            var deactiveIdList = deactiveIds ?? new int[0];
            var customerInvoiceResearches = this.customerResearchDAL.GetAll()
                .Where(e => activeIdList.Contains(e.ID) || deactiveIdList.Contains(e.ID));
            // If none of the given IDs exist, nothing is updated or saved.
            if (customerInvoiceResearches.Any())
            {
                if (activeIds != null && activeIds.Length > 0)
                {
                    foreach (var id in activeIds)
                    {
                        // Each lookup runs against the ID-filtered query, so an ID that matches no
                        // row is skipped without error.
                        var customerInvoiceResearch = customerInvoiceResearches.FirstOrDefault(e => e.ID == id);
                        if (customerInvoiceResearch != null)
                        {
                            customerInvoiceResearch.ModifiedBy = modifyBy;
                            customerInvoiceResearch.ModifiedDate = DateTime.Now;
                            customerInvoiceResearch.Status = 1;
                            this.customerResearchDAL.Update(customerInvoiceResearch);
                        }
                    }
                }

                // Deactivation runs after activation, so an ID given in both lists is set to
                // Status 1 first and then to 0.
                if (deactiveIds != null && deactiveIds.Length > 0)
                {
                    foreach (var id in deactiveIds)
                    {
                        var customerInvoiceResearch = customerInvoiceResearches.FirstOrDefault(e => e.ID == id);
                        if (customerInvoiceResearch != null)
                        {
                            customerInvoiceResearch.ModifiedBy = modifyBy;
                            customerInvoiceResearch.ModifiedDate = DateTime.Now;
                            customerInvoiceResearch.Status = 0;
                            this.customerResearchDAL.Update(customerInvoiceResearch);
                        }
                    }
                }

                // One SaveChanges commits all the status changes together; for example, activeIds
                // {3, 5} with no row 5 sets row 3 to Status 1, skips 5 and then saves once.
                if (activeIds != null || deactiveIds != null)
                {
                    this.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Insert một mã tra cứu
        /// </summary>
        /// <param name="model"></param>
        public void InsertCustomerInvoiceResearch(CustomerResearchModel model)
        {
            CustomerResearch item = new CustomerResearch();
            item.Code = model.Code;
            item.CustomerId = model.CustomerId;
            item.ConnectionString = model.ConnectionString;
            item.Status = model.Status;
            item.CreateBy = model.CreateBy;
            // CreateDate is always set to the current time and model.CreateDate is ignored;
            // ModifiedBy and ModifiedDate stay unset on insert.
            item.CreateDate = DateTime.Now;
            this.customerResearchDAL.Add(item);
            this.SaveChanges();
            // The new ID is copied back after the save so the caller's model identifies the
            // inserted row.
            model.ID = item.ID;
        }

        /// <summary>
        /// Update thông mã tra cứu
        /// </summary>
        /// <param name="model"></param>
        public void UpdateCustomerInvoiceResearch(CustomerResearchModel model)
        {
            var item = this.customerResearchDAL.GetAll()
                .Where(e => e.ID == model.ID)
                .FirstOrDefault();
            if (item == null)
            {
                // An unknown ID fails with a BusinessException before any field is changed.
                throw new BusinessException("Không tìm thấy thông tin cấu hình mã tra cứu để cập nhật");
            }

            // Only Code, ConnectionString, Status and ModifiedBy come from the model. CustomerId,
            // CreateBy and CreateDate keep their stored values, and ModifiedDate is set to the
            // current time.
            item.Code = model.Code;
            item.ConnectionString = model.ConnectionString;
            item.Status = model.Status;
            item.ModifiedBy = model.ModifiedBy;
            item.ModifiedDate = DateTime.Now;
            this.customerResearchDAL.Update(item);
            this.SaveChanges();
        }
    }
}
