/*
 * Configures the AutoMapper maps in both directions between the InvoiceTaxFeeDraft entity and its
 * model. Member values are still mapped by AutoMapper's default name matching. Reflection collects
 * the public instance properties of each type, and a by-name lookup decides which source members
 * are marked as ignored: entity members on the forward map and model members on the reverse map.
 */
using AM = AutoMapper;

using Einvoince.DAL;
using Einvoince.Domain;
using System.ComponentModel;
using System.Reflection;

namespace Einvoince.Service.Mapping
{
    public class InvoiceTaxFeeDraftMapping : MappingBase<DAL.InvoiceTaxFeeDraft, InvoiceTaxFeeDraftModel>
    {
        protected override void Map(AM.IMappingExpression<DAL.InvoiceTaxFeeDraft, InvoiceTaxFeeDraftModel> mapping, 
            AM.IMappingExpression<InvoiceTaxFeeDraftModel, DAL.InvoiceTaxFeeDraft> reserveMapping)
        {
            PropertyInfo[] entityProperties = typeof(DAL.InvoiceTaxFeeDraft).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] modelProperties = typeof(InvoiceTaxFeeDraftModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);

            // kiểm tra từng member của entity có còn tồn tại bên model ko ?
            // nếu ko thì bỏ qua member đó
            foreach (PropertyInfo entityProperty in entityProperties)
            {
                // The name is looked up in the property descriptors that TypeDescriptor returns
                // for the array object passed in. A null result marks this entity member as
                // ignored.
                if (TypeDescriptor.GetProperties(modelProperties)[entityProperty.Name] == null)
                {
                    // Ignoring a source member only stops it from being reported as unmapped
                    // during configuration validation; destination members are unaffected.
                    mapping.ForSourceMember(entityProperty.Name, opt => opt.Ignore());
                }
            }

            // ngược lại với entity
            foreach (PropertyInfo modelProperty in modelProperties)
            {
                // Same lookup for the reverse direction, this time done on the entity property
                // array.
                if (TypeDescriptor.GetProperties(entityProperties)[modelProperty.Name] == null)
                {
                    reserveMapping.ForSourceMember(modelProperty.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
