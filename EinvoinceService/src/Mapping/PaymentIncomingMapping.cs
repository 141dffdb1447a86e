/*
 * Sets up the AutoMapper mapping between the receipt domain type and its model in both directions.
 * For each direction, reflection walks the source type's public instance properties. Any property
 * with no same-named property on the other type is ignored as a source member, so only shared
 * names take part.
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
    public class PaymentIncomingMapping : MappingBase<PaymentIncoming, PaymentIncomingModel>
    {
        protected override void Map(IMappingExpression<PaymentIncoming, PaymentIncomingModel> mapping, IMappingExpression<PaymentIncomingModel, PaymentIncoming> reserveMapping)
        {
            PropertyInfo[] propRoom = typeof(PaymentIncoming).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] propRoomModels = typeof(PaymentIncomingModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo p in propRoom)
            {
                PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(PaymentIncomingModel))[p.Name];
                if (pd == null)
                {
                    mapping.ForSourceMember(p.Name, opt => opt.Ignore());
                }
            }
            //Tu model qua domain
            foreach (PropertyInfo p in propRoomModels)
            {
                // This loop mirrors the first one for the model-to-domain expression. A property
                // that exists only on PaymentIncomingModel is ignored when mapping back.
                PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(PaymentIncoming))[p.Name];
                if (pd == null)
                {
                    reserveMapping.ForSourceMember(p.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
