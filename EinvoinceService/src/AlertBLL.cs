/*
 * Reads, creates, updates and deletes alert records through an IAlertDAL. Each DAL.Alert entity is
 * mapped to or from an AlertModel by copying its fields one by one. Every write method changes the
 * entity through the DAL first and then calls SaveChanges from BLLBase. Updates and single deletes
 * look the row up by Id first and throw a BusinessException when it is absent. GetAlertWithDate
 * narrows the list to alerts whose From–to window contains the current time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Data.Entity;

namespace Einvoince.Service
{
    public class AlertBLL : BLLBase
    {
        #region var
        /// <summary>
        /// Built once in the constructor and used by every method; all reads go through its GetAll.
        /// </summary>
        private IAlertDAL alertDAL;
        #endregion
        #region contructor
        public AlertBLL(string connectionString = "") : base(connectionString)
        {
            // The DAL gets the DatabaseFactory exposed by BLLBase, the same base whose SaveChanges
            // the write methods call.
            alertDAL = new AlertDAL(DatabaseFactory);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Lấy danh sách quy trình
        /// </summary>
        /// <returns></returns>
        public List<AlertModel> GetAlert()
        {
            // Returns every alert with no filter, and copies all nine fields, including the three
            // Show flags.
            return alertDAL.GetAll().Select(e => new AlertModel
            {
                Id=e.Id,
                TaxCode=e.TaxCode,
                Title=e.Title,
                Content=e.Content,
                From=e.From,
                to=e.to,
                ShowAdmin=e.ShowAdmin,
                ShowAgency=e.ShowAgency,
                ShowUser=e.ShowUser
            }).ToList();

        }
        /// <summary>
        /// Lấy thông tin quy trình theo mã số thuế
        /// </summary>
        /// <param name="TaxCode"></param>
        /// <param name="Title"></param>
        /// <returns></returns>
        public List<AlertModel> GetAlertByTaxCode(string TaxCode, string Title)
        {
            // The filter is an OR: a row is returned if its TaxCode matches or its Title matches.
            // A tax code with a Title that no row has gives just that tax code's alerts.
            // ShowAdmin, ShowAgency and ShowUser are not copied, so they keep AlertModel's
            // defaults in the result.
            return alertDAL.GetAll().Where(e=>e.TaxCode==TaxCode || e.Title==Title).Select(e => new AlertModel {
                Id = e.Id,
                TaxCode = e.TaxCode,
                Title = e.Title,
                Content = e.Content,
                From = e.From,
                to = e.to
            }).ToList();
        }
        /// <summary>
        /// Thêm mới quy trình
        /// </summary>
        /// <param name="model"></param>
        public void InsertAlert(AlertModel model)
        {
            // Id is not copied from the model, unlike the other fields.
            var alert = new DAL.Alert();
            alert.TaxCode = model.TaxCode;
            alert.Title = model.Title;
            alert.Content = model.Content;
            alert.From = model.From;
            alert.to = model.to;
            alert.ShowAdmin = model.ShowAdmin;
            alert.ShowAgency= model.ShowAgency;
            alert.ShowUser = model.ShowUser;
            alertDAL.Add(alert);

            SaveChanges();
        }
        /// <summary>
        /// Update quy trình
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="alertId"></param>
        public void UpdateAlert(AlertModel obj, int alertId)
        {
            // When no row has this Id, FirstOrDefault gives null and the method throws before any
            // field is changed.
            var model = alertDAL.GetAll().Where(e => e.Id == alertId).FirstOrDefault();
            if (model == null)
                throw new BusinessException("Không tìm thấy dữ liệu.");

            // Every editable field is overwritten from obj, empty values included, so a caller
            // must send the whole alert and not just the changed fields; Id stays as alertId.
            model.TaxCode = obj.TaxCode;
            model.Title = obj.Title;
            model.Content = obj.Content;
            model.From = obj.From;
            model.to = obj.to;
            model.ShowAdmin = obj.ShowAdmin;
            model.ShowAgency = obj.ShowAgency;
            model.ShowUser = obj.ShowUser;
            alertDAL.Update(model);

            SaveChanges();
        }
        /// <summary>
        /// Lấy thông tin quy trình theo ID
        /// </summary>
        /// <param name="alertId"></param>
        /// <returns></returns>
        public AlertModel GetAlertById(int alertId)
        {
            // Uses the same mapping as GetAlert but for one Id, and returns null instead of
            // throwing when no alert has that Id.
            var alert = alertDAL.GetAll().Where(e => e.Id == alertId).Select(e => new AlertModel
            {
                Id = e.Id,
                TaxCode = e.TaxCode,
                Title = e.Title,
                Content = e.Content,
                From = e.From,
                to = e.to,
                ShowAdmin=e.ShowAdmin,
                ShowAgency=e.ShowAgency,
                ShowUser=e.ShowUser
            }).FirstOrDefault();

            return alert;
        }
        /// <summary>
        /// Xóa thông tin quy trình theo ID
        /// </summary>
        /// <param name="Id"></param>
        public void DeleteAlert(int Id)
        {
            // The lookup comes first so that a missing Id raises a BusinessException instead of
            // running a delete that matches nothing.
            var alert = alertDAL.GetAll().Where(e => e.Id == Id).FirstOrDefault();
            if (alert == null)
            {
                throw new BusinessException("Không tìm thấy dữ liệu.");
            }
            alertDAL.Delete(e => e.Id == Id);
            SaveChanges();
        }
        /// <summary>
        /// Delete multi quy trình by id
        /// </summary>
        /// <param name="Ids"></param>
        public void DeleteMultiAlertById(int[] Ids)
        {
            // Unlike DeleteAlert, there is no lookup first, so no BusinessException is raised for
            // Ids without a row. The predicate selects every alert whose Id is in Ids.
            alertDAL.Delete(e => Ids.Contains(e.Id));
            SaveChanges();
        }
        /// <summary>
        /// Lấy thông tin quy trình theo TaxCode và thời gian
        /// </summary>
        /// <param name="TaxCode"></param>
        /// <returns></returns>
        public List<AlertModel> GetAlertWithDate(string TaxCode)
        {
            // An alert is returned when its TaxCode equals the argument or is an empty string, and
            // the current local time lies inside its window, both ends inclusive. For example, an
            // alert with From one hour ago and to one hour ahead is returned, while one whose to
            // passed a minute ago is not.
            return alertDAL.GetAll().Where(e => (e.TaxCode == TaxCode || e.TaxCode == "") && e.From <= DateTime.Now && e.to >= DateTime.Now).Select(e => new AlertModel
            {
                Id=e.Id,
                TaxCode=e.TaxCode,
                Title=e.Title,
                Content=e.Content,
                From=e.From,
                to=e.to,
                ShowAdmin = e.ShowAdmin,
                ShowAgency = e.ShowAgency,
                ShowUser = e.ShowUser
            }).ToList();
        }

        #endregion
    }
}
