/*
 * Maps payment records to and from their model with AutoMapper. Properties are paired purely by
 * matching names, found by reflection over public instance properties. Unmatched names on either
 * side are ignored as source members for the matching direction, not validated.
 */
using AutoMapper;
using System.Reflection;
using System.ComponentModel;
using System.Linq.Expressions;

using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// ánh xạ dữ liệu phiếu thu
    /// </summary>
    public class PaymentRecordsMapping : MappingBase<PaymentRecords, PaymentRecordsModel>
    {
        protected override void Map(IMappingExpression<PaymentRecords, PaymentRecordsModel> mapping, IMappingExpression<PaymentRecordsModel, PaymentRecords> reserveMapping)
        {
            PropertyInfo[] propRoom = typeof(PaymentRecords).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] propRoomModels = typeof(PaymentRecordsModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo p in propRoom)
            {
                // Returns null when PaymentRecordsModel lacks a property of that exact name; types
                // are not compared.
                PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(PaymentRecordsModel))[p.Name];
                if (pd == null)
                {
                    mapping.ForSourceMember(p.Name, opt => opt.Ignore());
                }
            }
            //Tu model qua domain
            foreach (PropertyInfo p in propRoomModels)
            {
                // In the reverse direction, a name that exists only on the model is skipped when
                // mapping back to PaymentRecords.
                PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(PaymentRecords))[p.Name];
                if (pd == null)
                {
                    reserveMapping.ForSourceMember(p.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
