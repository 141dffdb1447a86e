/*
 * Configures the map from InvoiceSampleHistoryModel to InvoiceTemptModel by ignoring each source
 * property that has no same-named public instance property on the target. The reverse map keeps
 * its defaults.
 */
using System;
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Reflection;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// 样本历史到模板转换
    /// </summary>
   public class SampleAndHistoryMapping : MappingBase<InvoiceSampleHistoryModel, InvoiceTemptModel>
    {
        protected override void Map(IMappingExpression<InvoiceSampleHistoryModel, InvoiceTemptModel> mapping, IMappingExpression<InvoiceTemptModel, InvoiceSampleHistoryModel> reserveMapping)
        {
            PropertyInfo[] info1 = typeof(InvoiceSampleHistoryModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] info2 = typeof(InvoiceTemptModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);
          
            foreach (PropertyInfo info5 in info1)
            {
                // A history-model property missing from the template model is ignored, while
                // properties with shared names map by AutoMapper's default name matching.
                if (!Array.Exists(info2, p => p.Name == info5.Name))
                {
                    mapping.ForSourceMember(info5.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
