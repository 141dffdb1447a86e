using AutoMapper;
using System.Reflection;
using System.ComponentModel;

using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// ánh xạ dữ liệu nhật ký lỗi
    /// </summary>
    public class LogErrorMapping : MappingBase<LogError, LogErrorModel>
    {
        /// <summary>
        /// Builds the copy rules between LogError and LogErrorModel in both directions, ignoring any property
        /// that exists on only one side.
        /// </summary>
        protected override void Map(IMappingExpression<LogError, LogErrorModel> mapping, IMappingExpression<LogErrorModel, LogError> reserveMapping)
        {
            foreach (PropertyInfo p in typeof(LogError).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (TypeDescriptor.GetProperties(typeof(LogErrorModel))[p.Name] == null)
                {
                    mapping.ForSourceMember(p.Name, opt => opt.Ignore());
                }
            }
            foreach (PropertyInfo p in typeof(LogErrorModel).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (TypeDescriptor.GetProperties(typeof(LogError))[p.Name] == null)
                {
                    reserveMapping.ForSourceMember(p.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
