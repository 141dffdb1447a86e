/*
 * Applies the same two-way reflection setup as the draft mapping to InvoiceTaxFee and
 * InvoiceTaxFeeModel. Member values are still copied by AutoMapper's default name matching, and
 * only the ignore marks on source members are added here.
 */
using AM = AutoMapper;

using Einvoince.DAL;
using Einvoince.Domain;
using System.ComponentModel;
using System.Reflection;

namespace Einvoince.Service.Mapping
{
    public class InvoiceTaxFeeMapping : MappingBase<DAL.InvoiceTaxFee, InvoiceTaxFeeModel>
    {
        protected override void Map(AM.IMappingExpression<DAL.InvoiceTaxFee, InvoiceTaxFeeModel> mapping, 
            AM.IMappingExpression<InvoiceTaxFeeModel, DAL.InvoiceTaxFee> reserveMapping)
        {
            // Only public instance properties are gathered, so static or non-public members never
            // reach the ignore checks.
            PropertyInfo[] entityProperties = typeof(DAL.InvoiceTaxFee).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] modelProperties = typeof(InvoiceTaxFeeModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);

            // kiểm tra từng member của entity có còn tồn tại bên model ko ?
            // nếu ko thì bỏ qua member đó
            foreach (PropertyInfo entityProperty in entityProperties)
            {
                // A null descriptor for this name leads to the entity property being ignored as a
                // source member of the forward map.
                if (TypeDescriptor.GetProperties(modelProperties)[entityProperty.Name] == null)
                {
                    mapping.ForSourceMember(entityProperty.Name, opt => opt.Ignore());
                }
            }

            // ngược lại với entity
            foreach (PropertyInfo modelProperty in modelProperties)
            {
                if (TypeDescriptor.GetProperties(entityProperties)[modelProperty.Name] == null)
                {
                    // Affects only the model-to-entity map, where the model member is marked so
                    // that source-member validation skips it.
                    reserveMapping.ForSourceMember(modelProperty.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
