/*
 * Configures the AutoMapper map from AgencyModel to tblAgency through MappingBase's Map hook,
 * adding only source-side ignores and leaving the reverse map unchanged.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Linq;
using System.Reflection;

namespace Einvoince.Service.Mapping
{
    public class AgencyMapping : MappingBase<AgencyModel, tblAgency>
    {
        protected override void Map(IMappingExpression<AgencyModel, tblAgency> mapping, IMappingExpression<tblAgency, AgencyModel> reserveMapping)
        {
            PropertyInfo[] srcPropertyInfos = typeof(AgencyModel).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            PropertyInfo[] destPropertyInfos = typeof(tblAgency).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo srcinfo in srcPropertyInfos)
            {
                // The name match is exact and case-sensitive, and property types are not compared,
                // so a same-named property of another type still counts as a match.
                var des = destPropertyInfos.FirstOrDefault(p => p.Name == srcinfo.Name);
                if (des == null)
                {
                    // Marks the unmatched source member as ignored so that source-member
                    // validation does not report it as unmapped.
                    mapping.ForSourceMember(srcinfo.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
