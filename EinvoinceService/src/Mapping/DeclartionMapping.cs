/*
 * Sets up the forward DeclarationModel-to-Declaration map by marking some source members ignored;
 * Map adds nothing to the reverse map.
 */
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    public class DeclartionMapping : MappingBase<DeclarationModel, Declaration>
    {
        protected override void Map(AutoMapper.IMappingExpression<DeclarationModel, Declaration> mapping,
            AutoMapper.IMappingExpression<Declaration, DeclarationModel> reserveMapping)
        {
            var sourceProperties = typeof(DeclarationModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(Declaration).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            foreach (var sourceProperty in sourceProperties)
            {
                // Each public instance property name of DeclarationModel is looked up in
                // TypeDescriptor's descriptors for the destProperties array object, and that
                // source member is ignored when the lookup returns null.
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
