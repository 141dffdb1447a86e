using AutoMapper;
using System.Reflection;
using System.ComponentModel;

using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// ánh xạ mã số thuế báo cáo của người dùng
    /// </summary>
    public class UserReportTaxcodeMapping : MappingBase<UserReportTaxcodeModel, UserReportTaxcode>
    {
        /// <summary>
        /// Builds the copy rules between UserReportTaxcodeModel and UserReportTaxcode in both directions, ignoring any property
        /// that exists on only one side.
        /// </summary>
        protected override void Map(IMappingExpression<UserReportTaxcodeModel, UserReportTaxcode> mapping, IMappingExpression<UserReportTaxcode, UserReportTaxcodeModel> reserveMapping)
        {
            foreach (PropertyInfo p in typeof(UserReportTaxcodeModel).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (TypeDescriptor.GetProperties(typeof(UserReportTaxcode))[p.Name] == null)
                {
                    mapping.ForSourceMember(p.Name, opt => opt.Ignore());
                }
            }
            foreach (PropertyInfo p in typeof(UserReportTaxcode).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (TypeDescriptor.GetProperties(typeof(UserReportTaxcodeModel))[p.Name] == null)
                {
                    reserveMapping.ForSourceMember(p.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
