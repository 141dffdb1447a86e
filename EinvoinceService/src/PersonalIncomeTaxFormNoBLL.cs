/*
 * Reads the form-number catalogue and maps its records to PersonalIncomeTaxFormNoModel. It can
 * list every entry or pick one by Id or by code. A null Status in storage is reported as 1 in
 * every result. The data access object is built in the constructor from the DatabaseFactory of the
 * base class.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Collections.Generic;
using System.Linq;

namespace Einvoince.Service
{
    public class PersonalIncomeTaxFormNoBLL : BLLBase
    {
        IPersonalIncomeTaxFormNoDAL personalIncomeTaxFormNoDAL;

        public PersonalIncomeTaxFormNoBLL()
        {
            this.personalIncomeTaxFormNoDAL = new PersonalIncomeTaxFormNoDAL(this.DatabaseFactory);
        }

        /// <summary>
        /// Has no filter, so every stored row is returned whatever its Status.
        /// </summary>
        public List<PersonalIncomeTaxFormNoModel> GetListIncomeTaxFormNo() {
            return this.personalIncomeTaxFormNoDAL.GetAll().Select(e=> new PersonalIncomeTaxFormNoModel() { 
                Id = e.Id,
                Code = e.Code,
                Name = e.Name,
                Type = e.Type,
                Status = e.Status == null ? 1 : (int)e.Status,
            }).ToList();
        }

        /// <summary>
        /// Returns null when no record has the id.
        /// </summary>
        public PersonalIncomeTaxFormNoModel GetFormNoById(int id) {
            return this.personalIncomeTaxFormNoDAL.GetAll().Where(e=>e.Id == id).Select(e => new PersonalIncomeTaxFormNoModel()
            {
                Id = e.Id,
                Code = e.Code,
                Name = e.Name,
                Type = e.Type,
                Status = e.Status == null? 1 : (int)e.Status
            }).FirstOrDefault();
        }

        public PersonalIncomeTaxFormNoModel GetFormNoByCode(string Code = "")
        {
            // Codes are compared ignoring case, so "abc" matches "ABC". Returns the first match or
            // null.
            return this.personalIncomeTaxFormNoDAL.GetAll().Where(e => e.Code.Equals(Code,System.StringComparison.InvariantCultureIgnoreCase)).Select(e => new PersonalIncomeTaxFormNoModel()
            {
                Id = e.Id,
                Code = e.Code,
                Name = e.Name,
                Type = e.Type,
                Status = e.Status == null ? 1 : (int)e.Status
            }).FirstOrDefault();
        }
    }
}
