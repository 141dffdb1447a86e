/*
 * Runs product create, read, update and delete operations for customers through one product
 * data-access object, which the constructor builds from the inherited DatabaseFactory. Read
 * methods start from productDAL.GetAll, narrow by customer, name substring or id, and project rows
 * into ProductModel. Some return a deferred IQueryable, while others build a List, with a total
 * count and paging where asked. Write methods copy ProductModel fields onto tblProduct entities,
 * set audit fields from the inherited Now or from arguments, call Add, Update or Delete on the
 * DAL, and then call the inherited SaveChanges. Lookups that must find an existing row throw
 * BusinessException when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.Domain;
using Einvoince.DAL.Infrastructure;
using Einvoince.DAL;

using AutoMapper;
using System.Linq.Expressions;

namespace Einvoince.Service
{
    public class ProductBLL: BLLBase
    {
        /// <summary>
        /// Every method shares this one DAL instance, created once for each ProductBLL.
        /// </summary>
        ItblProductDAL productDAL;
        /// <summary>
        /// The connection string, empty by default, goes to BLLBase first. productDAL is built
        /// afterwards because it needs the base's DatabaseFactory.
        /// </summary>
        public ProductBLL(string connectionString = "") : base(connectionString)
        {
            productDAL = new tblProductDAL(DatabaseFactory);
        }
        /// <summary>
        /// Lay danh sach san pham theo customer
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public IQueryable<Einvoince.Domain.ProductModel> GetProducts(int customerId = 0)
        {
            var query = productDAL.GetAll();

            // A customerId of 0 skips the customer filter, so products of every customer are
            // returned. The projection stays deferred until the caller enumerates it.
            if (customerId != 0) {
                query = query.Where(e => e.CustomerId == customerId);
            }
            return query.Select(e => new Einvoince.Domain.ProductModel {
                Id = e.Id,
                CreateBy = e.CreateBy,
                CustomerId = e.CustomerId,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Price = e.Price,
                ProductName = e.ProductName,
                Unit = e.Unit
            });
        }

        public void InsertProduct(Einvoince.Domain.ProductModel model, int customerId, int userId)
        {
            tblProduct product = new tblProduct();
            product.ProductName = model.ProductName;
            product.Unit = model.Unit;
            product.Price = model.Price;
            product.CustomerId = customerId;
            product.CreateBy = userId;
            product.CreateDate = Now;
            productDAL.Add(product);
            SaveChanges();
        }

        public void InsertProduct(List<ProductModel> models, int CustomerId, int UserId)
        {
            // Each item gets its own Add and SaveChanges call inside the loop rather than one save
            // for the whole list. An empty list does nothing.
            foreach (var item in models)
            {
                var product = new tblProduct();
                product.ProductName = item.ProductName;
                product.Unit = item.Unit;
                product.Price = item.Price;
                product.CustomerId = CustomerId;
                product.CreateBy = UserId;
                product.CreateDate = Now;
                productDAL.Add(product);
                SaveChanges();
            }
        }

        public void UpdateProduct(Einvoince.Domain.ProductModel model, int customerId)
        {
            var query = productDAL.GetAll();
            if (customerId != 0) {
                query = query.Where(e => e.CustomerId == customerId);
            }
            // FirstOrDefault returns null when no product with this id belongs to the customer,
            // which is reported as not found.
            tblProduct product = query.FirstOrDefault(e => e.Id == model.Id);
            if (product == null) {
                throw new BusinessException("Không tìm thấy thông tin sản phẩm");
            }
            product.ProductName = model.ProductName;
            product.Unit = model.Unit;
            product.Price = model.Price;
            product.CustomerId = customerId;
            // Here the audit values come from the model. UpdateCustomerProducts instead takes
            // ModifiedDate from Now and ModifiedBy from its userId argument.
            product.ModifiedBy = model.ModifiedBy;
            product.ModifiedDate = model.ModifiedDate;
            productDAL.Update(product);
            SaveChanges();
        }

        public void UpdateListProduct(List<Einvoince.Domain.ProductModel> model, int customerId, int userId)
        {
            var query = productDAL.GetAll();
            // Unlike UpdateProduct, this method applies the customer filter even when customerId
            // is 0.
            query = query.Where(e => e.CustomerId == customerId);
            foreach (var item in model)
            {
                // Items are matched by name, unit and price together, not by Id. For example, an
                // item with an existing name but a new price finds no row and is inserted as a new
                // product.
                tblProduct product = query.FirstOrDefault(e => e.ProductName == item.ProductName && e.Unit == item.Unit && e.Price == item.Price);
                // On a match, name, unit and price already equal the matched values, so the update
                // in effect changes only ModifiedBy and ModifiedDate.
                if (product != null)
                {
                    product.ProductName = item.ProductName;
                    product.Unit = item.Unit;
                    product.Price = item.Price;
                    product.CustomerId = customerId;
                    product.ModifiedBy = userId;
                    product.ModifiedDate = this.Now;
                    productDAL.Update(product);
                }
                else
                {
                    product = new tblProduct();
                    // ProductCode is copied only for new products; matched products keep theirs.
                    product.ProductCode = item.ProductCode;
                    product.ProductName = item.ProductName;
                    product.Unit = item.Unit;
                    product.Price = item.Price;
                    product.CustomerId = customerId;
                    product.CreateBy = userId;
                    product.CreateDate = this.Now;
                    productDAL.Add(product);
                }
                SaveChanges();
            }
        }

        public void DeleteProducts(List<long> prodictIds, int customerId = 0)
        {
            // customerId is always matched, so the default 0 deletes only products whose
            // CustomerId is 0. Ids the customer does not own are ignored without an error, and an
            // empty list deletes nothing.
            productDAL.Delete(e => e.CustomerId == customerId && prodictIds.Contains(e.Id));
            SaveChanges();
        }

        public List<Einvoince.Domain.ProductModel> GetTopProductByName(int CustomerId, string ProductName)
        {
            var query = productDAL.GetAll();

            if (CustomerId != 0)
            {
                query = query.Where(e => e.CustomerId == CustomerId);
            }

            if (!string.IsNullOrEmpty(ProductName))
            {
                // Contains gives a substring match, and a null or empty name skips this filter.
                // The results are returned as a list with no ordering or limit.
                query = query.Where(e => e.ProductName.Contains(ProductName));
            }
            return query.Select(e => new Einvoince.Domain.ProductModel
            {
                Id = e.Id,
                CreateBy = e.CreateBy,
                CustomerId = e.CustomerId,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Price = e.Price,
                ProductName = e.ProductName,
                Unit = e.Unit
            }).ToList();
        }

        public List<Einvoince.Domain.ProductModel> GetListProductByName(int currPage, int recodperpage, out int total, int CustomerId, string ProductName)
        {

            var query = productDAL.GetAll();

            if (CustomerId != 0)
            {
                query = query.Where(e => e.CustomerId == CustomerId);
            }

            if (!string.IsNullOrEmpty(ProductName))
            {
                query = query.Where(e => e.ProductName.Contains(ProductName));
            }
            // total is counted after filtering but before paging. For example, currPage 3 with
            // recodperpage 10 skips 20 rows in ascending Id order and returns rows 21 to 30.
            total = query.Count();
            return query.Select(e => new Einvoince.Domain.ProductModel
            {
                Id = e.Id,
                CreateBy = e.CreateBy,
                CustomerId = e.CustomerId,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Price = e.Price,
                ProductName = e.ProductName,
                Unit = e.Unit
            }).OrderBy(e => e.Id).Skip((currPage - 1) * recodperpage).Take(recodperpage).ToList();
        }

        public IQueryable<Einvoince.Domain.ProductModel> GetProductsWithPaging(out int total, int skip = 0, int take = 0, int customerID = 0, string productName="",int id=0)
        {
            // customerID is always filtered here, even at the default 0, unlike GetProducts.
            var query = productDAL.GetAll().Where(e => e.CustomerId == customerID);
            if (!string.IsNullOrWhiteSpace(productName))
            {
                query = query.Where(e => e.ProductName.Contains(productName));
            }
            if (id > 0)
            {
                query = query.Where(e => e.Id == id);
            }
            var products = query.Select(product => new
                Domain.ProductModel()
            {
                Id = product.Id,
                CreateBy = product.CreateBy,
                CustomerId = product.CustomerId,
                CreateDate=product.CreateDate,
                ModifiedBy=product.ModifiedBy,
                ModifiedDate=product.ModifiedDate,
                Price=product.Price,
                ProductName=product.ProductName,
                Unit=product.Unit
            });
            products = products.OrderByDescending(e => e.Id);
            // total covers all filtered rows before skip and take are applied. A skip or take of 0
            // leaves that step out. For example, skip 20 with take 10 returns the 21st to 30th
            // products by descending Id. The returned query is still deferred.
            total = products.Select(e => e.Id).Count();
            if (skip > 0)
            {
                products = products.Skip(skip);
            }
            if (take > 0)
            {
                products = products.Take(take);
            }
            return products;
        }
        public void DeleteCustomerProducts(int customerId = 0, long[] ids = null)
        {
            var cProducts = productDAL.GetAll().Where(e => ids.Contains(e.Id) && e.CustomerId == customerId);

            // The exception is thrown only when none of the ids belong to the customer. For
            // example, ids {5, 9} with only 5 owned deletes 5 and silently ignores 9.
            if (!cProducts.Any())
            {
                throw new BusinessException("Không tìm thấy thông tin sản phầm");
            }
            productDAL.Delete(e => ids.Contains(e.Id) && e.CustomerId == customerId);
            SaveChanges();
        }

        public void InsertCustomerProducts(ProductModel model, int customerId = 0, int userId = 0)
        {
            tblProduct newtblProduct = new tblProduct();
            newtblProduct.ProductName = model.ProductName;
            newtblProduct.Price = model.Price;
            newtblProduct.Unit = model.Unit;
            newtblProduct.CreateBy = userId;
            newtblProduct.CreateDate = Now;
            newtblProduct.CustomerId = customerId;
            productDAL.Add(newtblProduct);
            SaveChanges();
            // Id is copied back after SaveChanges so that the caller's model refers to the saved
            // row.
            model.Id = newtblProduct.Id;
        }
        public void UpdateCustomerProducts(ProductModel model, int customerId = 0, int userId = 0)
        {
            var query = productDAL.GetAll();
            // Both Id and customer must match, so a customerId of 0 only finds products stored
            // with CustomerId 0.
            var  existProduct = query.FirstOrDefault(e => e.Id == model.Id && e.CustomerId == customerId);
            if (existProduct == null) {
                throw new BusinessException("Không tìm thấy thông tin sản phẩm");
            }
            // CustomerId is not reassigned here, so this method cannot move a product to another
            // customer.
            existProduct.ProductName = model.ProductName;
            existProduct.Price = model.Price;
            existProduct.Unit = model.Unit;
            // Only ModifiedBy records the updating user; CreateBy keeps the original creator.
            existProduct.ModifiedBy = userId;
            existProduct.ModifiedDate = Now;
            productDAL.Update(existProduct);
            SaveChanges();
        }
    }
}
