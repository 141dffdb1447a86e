/*
 * Reads and writes records of input-invoice sync actions through a DAL built on the base class's
 * DatabaseFactory, mapping between the InputInvoiceSyncAction entity and
 * InputInvoiceSyncActionModel by hand. The list method parses a JSON filter, narrows the query,
 * counts it, then orders and pages it before projecting to models. Add and update copy model
 * fields onto an entity, pass it to the DAL and commit with the inherited SaveChanges. Add then
 * writes the saved entity's Id back into the caller's model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json;
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service
{
    public class InputInvoiceSyncActionBLL : BLLBase
    {
        
        private IInputInvoiceSyncActionDAL inputInvoiceSyncActionDAL;  
        /// <summary>
        /// connectionString defaults to empty and goes straight to BLLBase; the DAL is created here
        /// because it needs the DatabaseFactory that the base constructor has already set up.
        /// </summary>
        public InputInvoiceSyncActionBLL(string connectionString = "")
        : base(connectionString)
        {
            inputInvoiceSyncActionDAL = new Einvoince.DAL.InputInvoiceSyncActionDAL(DatabaseFactory);           
        }
        /// <summary>
        /// Returns one page of matching records, newest CreateDate first, and sets total to the
        /// count of all matches before paging, so a caller can size its pager from it.
        /// </summary>
        public List<InputInvoiceSyncActionModel> GetInputInvoiceSyncAction(out int total, int pageIndex, int pageSize, string obj)
        {
            // The filter is a JSON object; any of Id, Taxcode and CreateBy left out or null
            // comes back 0 or null (not the template's ""), and that filter is then skipped.
            var search = JsonConvert.DeserializeAnonymousType(obj, new { Id = 0, Taxcode = "", CreateBy = 0});
            var listAllregistrationInvoiceLogic = inputInvoiceSyncActionDAL.GetAll();
            if (search.Id > 0)
            {
                listAllregistrationInvoiceLogic = listAllregistrationInvoiceLogic.Where(x => x.Id == search.Id);
            }
            // A Taxcode that is missing, null or empty filters nothing.
            if (!string.IsNullOrEmpty(search.Taxcode))
            {
                listAllregistrationInvoiceLogic = listAllregistrationInvoiceLogic.Where(x => x.Taxcode == search.Taxcode);
            }
            if (search.CreateBy > 0)
            {
                listAllregistrationInvoiceLogic = listAllregistrationInvoiceLogic.Where(x => x.CreateBy == search.CreateBy);
            }
            total = listAllregistrationInvoiceLogic.Count();
            var order = listAllregistrationInvoiceLogic.OrderByDescending(e => e.CreateDate);
            // pageIndex is 1-based: pageIndex 3 with pageSize 10 skips 20 rows and takes 10. A
            // pageIndex of 0 or less skips nothing, and a pageSize of 0 or less takes all
            // remaining rows, so (0, 0) returns every match.
            if (pageIndex > 0)
            {
                // The cast keeps order typed as IOrderedQueryable so the same variable can hold
                // the paged query.
                order=(IOrderedQueryable<InputInvoiceSyncAction>)order.Skip((pageIndex-1)*pageSize);
            }
            if (pageSize > 0)
            {
                order = (IOrderedQueryable<InputInvoiceSyncAction>)order.Take(pageSize);
            }

            // The projection is part of the composed query, and ToList runs it only once the
            // filters, ordering and paging are all in place.
            List<InputInvoiceSyncActionModel> arrInputInvoiceSyncActionModel = order.Select(s => new InputInvoiceSyncActionModel() { Id=s.Id,Taxcode=s.Taxcode,Status=s.Status,NumberOfInvoices=s.NumberOfInvoices,CreateDate=s.CreateDate,CreateBy=s.CreateBy,Note=s.Note}).ToList();
            return arrInputInvoiceSyncActionModel;
        }
        /// <summary>
        /// Id is not copied from the model; every other field is, CreateDate included, so the
        /// caller must supply it.
        /// </summary>
        public void AddInputInvoiceSyncAction(InputInvoiceSyncActionModel model)
        {
            InputInvoiceSyncAction inputInvoiceSyncAction = new InputInvoiceSyncAction();
            inputInvoiceSyncAction.Taxcode = model.Taxcode;
            inputInvoiceSyncAction.Status = model.Status;
            inputInvoiceSyncAction.NumberOfInvoices = model.NumberOfInvoices;
            inputInvoiceSyncAction.CreateBy = model.CreateBy;
            inputInvoiceSyncAction.CreateDate = model.CreateDate;
            inputInvoiceSyncAction.Note = model.Note;
            inputInvoiceSyncActionDAL.Add(inputInvoiceSyncAction);
            SaveChanges();
            // Read only after SaveChanges, so the model receives the Id the entity holds once it
            // has been saved.
            model.Id = inputInvoiceSyncAction.Id;
        }
        /// <summary>
        /// Returns null when no record has the given Id.
        /// </summary>
        public InputInvoiceSyncActionModel GetInputInvoiceSyncActionById(int Id)
        {
            var item = (inputInvoiceSyncActionDAL.GetAll().Where(e => e.Id == Id).Select(e => new InputInvoiceSyncActionModel()
            {
                Id=e.Id,Taxcode=e.Taxcode,Status=e.Status,NumberOfInvoices=e.NumberOfInvoices,CreateBy=e.CreateBy,CreateDate=e.CreateDate,Note=e.Note
            })).FirstOrDefault();
            return item;
        }
        /// <summary>
        /// Overwrites every stored field with the model's values, CreateBy and CreateDate included.
        /// An Id of 0 or less does nothing, and a positive Id must match an existing record,
        /// because the loaded entity is used directly.
        /// </summary>
        public void UpdateInputInvoiceSyncAction(InputInvoiceSyncActionModel modal)
        {
           
             if (modal.Id > 0)
             {
                 var inputInvoiceSyncAction= inputInvoiceSyncActionDAL.GetAll().Where(e => e.Id == modal.Id).FirstOrDefault();
                 inputInvoiceSyncAction.Taxcode = modal.Taxcode;
                 inputInvoiceSyncAction.Status = modal.Status;
                 inputInvoiceSyncAction.NumberOfInvoices = modal.NumberOfInvoices;
                 inputInvoiceSyncAction.CreateBy = modal.CreateBy;
                 inputInvoiceSyncAction.CreateDate = modal.CreateDate;
                 inputInvoiceSyncAction.Note = modal.Note;
                 inputInvoiceSyncActionDAL.Update(inputInvoiceSyncAction);
                 SaveChanges();
             }
        }
        
    }
}
