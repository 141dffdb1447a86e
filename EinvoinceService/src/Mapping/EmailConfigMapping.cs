/*
 * Configures the AutoMapper map from tblEmailConfig to EmailConfigModel by walking the source
 * type's public instance properties and ignoring those without a match; the reverse mapping is
 * received but left unchanged.
 */
using System.Reflection;
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System.ComponentModel;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// 邮件配置映射
    /// </summary>
    public class EmailConfigMapping : MappingBase<tblEmailConfig, EmailConfigModel>
    {
        protected override void Map(IMappingExpression<tblEmailConfig, EmailConfigModel> mapping, IMappingExpression<EmailConfigModel, tblEmailConfig> reserveMapping)
        {
            var tblEmailConfigProperties = typeof(tblEmailConfig).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var emailConfigModelProperties = typeof(EmailConfigModel).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var tblEmailConfigPropertie in tblEmailConfigProperties)
            {
                // Looks up the source property's name among the descriptors TypeDescriptor reports
                // for the emailConfigModelProperties array; null means nothing matched that name.
                var other = TypeDescriptor.GetProperties(emailConfigModelProperties)[tblEmailConfigPropertie.Name];
                if (other == null)
                {
                    // Ignoring an unmatched source member keeps it out of AutoMapper's
                    // source-member checks for this map.
                    mapping.ForSourceMember(tblEmailConfigPropertie.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
