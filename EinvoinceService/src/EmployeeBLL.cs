/*
 * Reads and writes employee records through one employee DAL built on the base class's
 * DatabaseFactory, copying between the Employee entity and EmployeeModel field by field. Lookups
 * match the employee tax code (NNTMST), optionally within one employer tax code (TCMST), or list
 * all employees of one TCMST. Inserts refuse a second row with the same NNTMST and TCMST pair.
 * Each insert or update is persisted at once by the base class's SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Einvoince.Domain;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity.Validation;
using Einvoince.DAL;
using System.Transactions;
using AutoMapper;

namespace Einvoince.Service
{
    public class EmployeeBLL : BLLBase
    {
        #region Field DAL
        /// <summary>
        /// Created once in the constructor and used by every method; it works on the base
        /// DatabaseFactory, so changes made through it are persisted by SaveChanges.
        /// </summary>
        private IEmployeeDAL employeeDAL;
        #endregion

        #region Constructor
        /// <summary>
        /// Hàm khởi tạo của lớp
        /// </summary>
        /// <param name="connectionString">Chuỗi kết nối</param>
        public EmployeeBLL(string connectionString = "")
            : base(connectionString)
        {
            employeeDAL = new EmployeeDAL(DatabaseFactory);
        }
        #endregion

        /// <summary>
        /// Lấy thông tin employee theo MST nhân viên
        /// </summary>
        public EmployeeModel GetEmployeeByTaxCode(string taxCode, string employerTaxCode = "")
        {
            // Starts from the unfiltered query; nothing is read until FirstOrDefault below, so the
            // optional filter only narrows the final SQL.
            var emp = employeeDAL.GetAll();

            // The whitespace check alone already covers null and empty. A blank employer tax code
            // means the lookup spans all employers, and the first match among possibly several
            // rows is returned.
            if (!string.IsNullOrEmpty(employerTaxCode) && !string.IsNullOrWhiteSpace(employerTaxCode))
            {
                emp = emp.Where(f => f.TCMST == employerTaxCode);
            }

            // The query is translated by Entity Framework and the projection runs in the database,
            // so only the listed columns are read.
            var data = emp.Where(e => e.NNTMST == taxCode)
                .Select(o => new EmployeeModel()
                {
                    Id = o.Id,
                    NNTTen = o.NNTTen,
                    NNTMST = o.NNTMST,
                    NNTDChi = o.NNTDChi,
                    NNTQTich = o.NNTQTich,
                    NNTCNCTru = o.NNTCNCTru,
                    NNTCMND = o.NNTCMND,
                    NNTNgCCMND = o.NNTNgCCMND,
                    NNTNCCMND = o.NNTNCCMND,
                    NNTSDThoai = o.NNTSDThoai,
                    TCMST = o.TCMST,
                    NNTDCTDTu = o.NNTDCTDTu
                }).FirstOrDefault();

            if (data != null)
            {
                return data;
            }
            return null;
        }

        public long InsertEmployee(EmployeeModel emp)
        {
            // A duplicate is the same employee tax code under the same employer. The same NNTMST
            // may exist once per TCMST, but a second insert for an existing pair returns 0 without
            // writing.
            long result = employeeDAL.GetAll().Where(e => e.NNTMST == emp.NNTMST && e.TCMST == emp.TCMST).Count();
            if (result > 0)
            {
                return 0;
            }
            // A failure while adding or saving is swallowed and also returns 0, so a caller sees 0
            // both for a duplicate and for a failed save.
            try
            {
                Employee employee = new Employee();
                employee.NNTTen = emp.NNTTen;
                employee.NNTMST = emp.NNTMST;
                employee.NNTCMND = emp.NNTCMND;
                employee.NNTCNCTru = emp.NNTCNCTru;
                employee.NNTDChi = emp.NNTDChi;
                employee.NNTQTich = emp.NNTQTich;
                employee.NNTCMND = emp.NNTCMND;
                employee.NNTNgCCMND = emp.NNTNgCCMND;
                employee.NNTNCCMND = emp.NNTNCCMND;
                employee.NNTSDThoai = emp.NNTSDThoai;
                employee.TCMST = emp.TCMST;
                employee.NNTDCTDTu = emp.NNTDCTDTu;
                employeeDAL.Add(employee);
                SaveChanges();
                // The database-generated Id is only available after SaveChanges; it is written
                // back into the caller's model as well as returned.
                emp.Id = employee.Id;
                return emp.Id;
            }
            catch (Exception ex)
            {
                return 0;
            }

        }
        /// <summary>
        /// The employee is found by Id and every field is overwritten from the model.
        /// Any exception, including a missing Id, is passed on to the caller.
        /// </summary>
        public void UpdateEmployee(EmployeeModel emp)
        {
            try
            {
                var data = employeeDAL.GetAll().Where(e => e.Id == emp.Id);
                Employee employee = data.FirstOrDefault();
                employee.NNTTen = emp.NNTTen;
                employee.NNTMST = emp.NNTMST;
                employee.NNTCMND = emp.NNTCMND;
                employee.NNTCNCTru = emp.NNTCNCTru;
                employee.NNTDChi = emp.NNTDChi;
                employee.NNTQTich = emp.NNTQTich;
                employee.NNTCMND = emp.NNTCMND;
                employee.NNTNgCCMND = emp.NNTNgCCMND;
                employee.NNTNCCMND = emp.NNTNCCMND;
                employee.NNTSDThoai = emp.NNTSDThoai;
                employee.TCMST = emp.TCMST;
                employee.NNTDCTDTu = emp.NNTDCTDTu;
                SaveChanges();
            }
            catch(Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// With the default empty argument, only rows whose TCMST equals the empty string match;
        /// rows come in the order the database returns them.
        /// </summary>
        public List<EmployeeModel> GetEmployeeByCustomerId(string TCMST = "")
        {
            var data = employeeDAL.GetAll().Where(e => e.TCMST == TCMST)
                .Select(o => new EmployeeModel()
                {
                    Id = o.Id,
                    NNTTen = o.NNTTen,
                    NNTMST = o.NNTMST,
                    NNTDChi = o.NNTDChi,
                    NNTQTich = o.NNTQTich,
                    NNTCNCTru = o.NNTCNCTru,
                    NNTCMND = o.NNTCMND,
                    NNTNgCCMND = o.NNTNgCCMND,
                    NNTNCCMND = o.NNTNCCMND,
                    NNTSDThoai = o.NNTSDThoai,
                    TCMST = o.TCMST,
                    NNTDCTDTu = o.NNTDCTDTu
                }).ToList();

            // This runs in memory after ToList, because string.Format cannot be translated to SQL.
            // It sets NNTNgCCMNDFormat on each model in place as a zero-padded year-month-day
            // string; a null date formats to an empty string.
            data = data.Select(o => { o.NNTNgCCMNDFormat = string.Format("{0:yyyy-MM-dd}", o.NNTNgCCMND); return o; }).ToList();
            if (data != null)
            {
                return data;
            }
            return null;

        }


    }
}
