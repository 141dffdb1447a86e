/*
 * Configures the forward ProcessOldCircular-to-ProcessOldCircularModel map by marking entity
 * members ignored through a name lookup, and adds nothing to the reverse map.
 */
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    public class ProcessOldCircularMapping : MappingBase<ProcessOldCircular, ProcessOldCircularModel>
    {
        protected override void Map(AutoMapper.IMappingExpression<ProcessOldCircular, ProcessOldCircularModel> mapping,
            AutoMapper.IMappingExpression<ProcessOldCircularModel, ProcessOldCircular> reserveMapping)
        {
            
            var sourceProperties = typeof(ProcessOldCircular).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(ProcessOldCircularModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var sourceProperty in sourceProperties)
            {
                // A null result from looking the name up in TypeDescriptor's descriptors for the
                // destProperties array object ignores that ProcessOldCircular member on the
                // forward map.
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
