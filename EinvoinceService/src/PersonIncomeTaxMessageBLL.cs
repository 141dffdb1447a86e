using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using System;
using System.Linq.Expressions;

namespace Einvoince.Service
{
    /// <summary>
    /// Business layer for tax-authority message records of personal income tax documents; each
    /// record holds the XML, the error text (MTLoi) and a status (StatusHD) with its timestamp.
    /// </summary>
    public class PersonIncomeTaxMessageBLL : BLLBase
    {
        IPersonalIncomeTaxMessageDAL personalIncomeTaxMessageDAL;

        public PersonIncomeTaxMessageBLL(string connectionString = "")
            : base(connectionString)
        {
            personalIncomeTaxMessageDAL = new PersonalIncomeTaxMessageDAL(DatabaseFactory);
        }

        #region 20160309
        /// <summary>
        /// thêm bản ghi mặc định sau khi kết nối lên hệ thống thuế
        /// </summary>
        /// <returns>id</returns>
        public long InsertMessage(PersonIncomeTaxMsgModel model)
        {
            // Any failure, including in SaveChanges, is swallowed and reported as id 0, so callers
            // must treat 0 as "not inserted".
            try
            {
                var message = new PersonalIncomeTaxMessage();
                message.DateStatusHD = DateTime.Now;
                message.MTLoi = model.MTLoi;
                message.StatusHD = model.StatusHD;
                message.XML = model.XML;
                personalIncomeTaxMessageDAL.Add(message);
                SaveChanges();
                // The generated Id is written back into the model so the caller can later target
                // this record.
                model.Id = message.Id;
                return message.Id;
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// ghi lại bản ghi với trạng thái 3
        /// </summary>
        public void UpdateTaxIdForPersonIncomeTax(long Id, string Code, string xml)
        {
            var message = new PersonalIncomeTaxMessage();
            message.Id = Id;
            message.StatusHD = 3;
            message.XML = xml;
            message.DateStatusHD = Now;
            // The record is replaced rather than edited: delete by Id, then add a new row with the
            // same Id in one SaveChanges. The Code argument is not stored.
            personalIncomeTaxMessageDAL.Delete(e => e.Id == Id);
            personalIncomeTaxMessageDAL.Add(message);
            SaveChanges();
        }
        /// <summary>
        /// update trạng thái lại hóa đơn gửi dữ liệu lên thuế
        /// </summary>
        public void UpdateStatusAndMoTaLoi(int Id, string MTLoi, int Status, string xml)
        {
            var message = new PersonalIncomeTaxMessage();
            message.Id = Id;
            message.StatusHD = Status;
            message.XML = xml;
            message.DateStatusHD = Now;
            message.MTLoi = MTLoi;
            // The record is replaced, whatever the status: delete by Id, then add the new row in
            // one SaveChanges.
            personalIncomeTaxMessageDAL.Delete(e => e.Id == Id);
            personalIncomeTaxMessageDAL.Add(message);
            SaveChanges();
        }

        #endregion
    }
}
