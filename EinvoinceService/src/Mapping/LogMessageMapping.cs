/*
 * Configures the forward LogMessageModel-to-LogMessage map by marking model members ignored
 * through a name lookup; nothing is added to the reverse map.
 */
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    public class LogMessageMapping : MappingBase<LogMessageModel, LogMessage>
    {
        protected override void Map(AutoMapper.IMappingExpression<LogMessageModel, LogMessage> mapping,
            AutoMapper.IMappingExpression<LogMessage, LogMessageModel> reserveMapping)
        {
            var sourceProperties = typeof(LogMessageModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(LogMessage).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            foreach (var sourceProperty in sourceProperties)
            {
                // Each LogMessageModel property name is looked up in TypeDescriptor's descriptors
                // for the destProperties array object, and a null result ignores that member.
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
