/*
 * Lists provinces and districts as deferred IQueryable projections into ProvinceModel and
 * DistrictModel. Both DAL objects share the DatabaseFactory that the base class builds from the
 * optional connection string. Neither method filters rows, so callers add any Where, ordering or
 * paging before they enumerate.
 */
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service
{
    public class ProvinceBLL : BLLBase
    {
        private IProvinceDAL provinceDAL;
        private IDistrictDAL districtDAL;
        public ProvinceBLL(string connectionString = "")
            : base(connectionString)
        {
            provinceDAL = new ProvinceDAL(base.DatabaseFactory);
            districtDAL = new DistrictDAL(base.DatabaseFactory);
        }



        public IQueryable<ProvinceModel> GetAll()
        {
            return provinceDAL.GetAll().Select(e => new ProvinceModel
            {
               Id = e.Id,
               Name = e.Name,
               PhoneCode = e.PhoneCode
            });
        }

        public IQueryable<DistrictModel> GetAllDistrict()
        {
            // Only these five fields are copied; no district Id is included in the model.
            return districtDAL.GetAll().Select(e => new DistrictModel
            {
                TEN = e.TEN,
                MA_DBHC_KB = e.MA_DBHC_KB,
                MA_DBHC_THUE = e.MA_DBHC_THUE,
                MA_TINH_HUYEN = e.MA_TINH_HUYEN,
                SHKB = e.SHKB
            });
        }
    }


}
