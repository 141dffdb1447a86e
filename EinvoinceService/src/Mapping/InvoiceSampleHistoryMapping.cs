/*
 * Configures the AutoMapper map from the InvoiceSampleHistory entity to InvoiceSampleHistoryModel.
 * The base profile creates both directions, and this class only adjusts the entity-to-model side,
 * so the reverse map keeps its defaults.
 */
using System;
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Reflection;

namespace Einvoince.Service.Mapping
{
    public class InvoiceSampleHistoryMapping:MappingBase<InvoiceSampleHistory,InvoiceSampleHistoryModel>
    {
        protected override void Map(IMappingExpression<InvoiceSampleHistory, InvoiceSampleHistoryModel> mapping, IMappingExpression<InvoiceSampleHistoryModel, InvoiceSampleHistory> reserveMapping)
        {
            PropertyInfo[] info1 = typeof(InvoiceSampleHistory).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] info2 = typeof(InvoiceSampleHistoryModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo info5 in info1)
            {
                // Names are compared exactly and case-sensitively; an entity property with no
                // same-named model property is ignored as a source member.
                if (!Array.Exists(info2, p => p.Name == info5.Name))
                {
                    mapping.ForSourceMember(info5.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
