using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// Maps a stored invoice row to the warehouse-slip (PXK) model by member name, the transport
    /// members from its tblInvoiceXKKVCBN. Only the forward direction ignores unmatched source
    /// members, and the reverse is left at its defaults.
    /// </summary>
    public class InvoiceXKKVCBNMapping : MappingBase<tblIvoice, InvoiceXKKVCBNModel>
    {
        protected override void Map(AutoMapper.IMappingExpression<tblIvoice, InvoiceXKKVCBNModel> mapping,
            AutoMapper.IMappingExpression<InvoiceXKKVCBNModel, tblIvoice> reserveMapping)
        {
            var sourceProperties = typeof(tblIvoice).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(InvoiceXKKVCBNModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            foreach (var sourceProperty in sourceProperties)
            {
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
            mapping.ForMember(o => o.PlaceofExport, opt => opt.MapFrom(s => s.tblInvoiceXKKVCBN.PlaceofExport))
                .ForMember(o => o.PlaceofImport, opt => opt.MapFrom(s => s.tblInvoiceXKKVCBN.PlaceofImport))
                .ForMember(o => o.ManeuverAbout, opt => opt.MapFrom(s => s.tblInvoiceXKKVCBN.ManeuverAbout))
                .ForMember(o => o.ContractName1, opt => opt.MapFrom(s => s.tblInvoiceXKKVCBN.ContractName1))
                .ForMember(o => o.ContractName2, opt => opt.MapFrom(s => s.tblInvoiceXKKVCBN.ContractName2));
        }
    }
}
