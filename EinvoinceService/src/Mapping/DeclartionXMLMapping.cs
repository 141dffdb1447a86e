/*
 * Builds the nested tax-declaration XML object from a flat DeclarationModel with one AutoMapper
 * configuration. Header values go under DLTKhai.TTChung and body values under DLTKhai.NDTKhai.
 * Header values are mostly copied as they are, except three: the version is read from application
 * settings, the date is turned into text, and HThuc depends on LDKUNhiem. Every body value is
 * guarded by the same LDKUNhiem test. When LDKUNhiem is 1 or more, only the header is written and
 * HThuc becomes 0. Destination members not named here are ignored rather than filled by name
 * matching.
 */
using System;
using System.Configuration;
using AutoMapper;
using Einvoince.Domain;
using Library;

namespace Einvoince.Service.Mapping
{
    public class DeclartionXMLMapping : MappingBase<DeclarationModel, Domain.XML.TT78.TKhai.TKhai>
    {
        /// <summary>
        /// The forward map is configured as one fluent chain that ends with
        /// ForAllOtherMembers(Ignore). Every destination member without its own ForPath is
        /// therefore left untouched, and AutoMapper's configuration validation does not report it
        /// as unmapped. A new XML field needs its own ForPath here, or it silently stays empty.
        /// </summary>
        protected override void Map(IMappingExpression<DeclarationModel, Domain.XML.TT78.TKhai.TKhai> mapping, IMappingExpression<Domain.XML.TT78.TKhai.TKhai, DeclarationModel> reserveMapping)
        {
            // PBan ignores the source and takes the XMLVersionMTT application setting, so every
            // declaration mapped carries the same version value. If that key is absent, the
            // AppSettings indexer yields null.
            mapping.ForPath(d => d.DLTKhai.TTChung.PBan, act => act.MapFrom(s => ConfigurationSettings.AppSettings["XMLVersionMTT"]))
                    .ForPath(d => d.DLTKhai.TTChung.MSo, act => act.MapFrom(s => s.MSo))
                   .ForPath(d => d.DLTKhai.TTChung.Ten, act => act.MapFrom(s => s.Ten))
                   .ForPath(d => d.DLTKhai.TTChung.HThuc, act => act.MapFrom(s => s.LDKUNhiem == null || s.LDKUNhiem < 1 ? s.HThuc : 0))
                   .ForPath(d => d.DLTKhai.TTChung.TNNT, act => act.MapFrom(s => s.TNNT))
                   .ForPath(d => d.DLTKhai.TTChung.MST, act => act.MapFrom(s => s.MST))
                   .ForPath(d => d.DLTKhai.TTChung.CQTQLy, act => act.MapFrom(s => s.CQTQLy))
                   .ForPath(d => d.DLTKhai.TTChung.MCQTQLy, act => act.MapFrom(s => s.MCQTQLy))
                    .ForPath(d => d.DLTKhai.TTChung.NLHe, act => act.MapFrom(s => s.NLHe))
                    .ForPath(d => d.DLTKhai.TTChung.DCLHe, act => act.MapFrom(s => s.DCLHe))
                    .ForPath(d => d.DLTKhai.TTChung.DCTDTu, act => act.MapFrom(s => s.DCTDTu))
                     .ForPath(d => d.DLTKhai.TTChung.DDanh, act => act.MapFrom(s => s.DDanh))
                      .ForPath(d => d.DLTKhai.TTChung.DTLHe, act => act.MapFrom(s => s.DTLHe))

                    .ForPath(d => d.DLTKhai.TTChung.NLap, act => act.MapFrom(s =>String.Format("{0:yyyy-MM-dd}", s.NLap)))
                    .ForPath(d => d.DLTKhai.NDTKhai.HTHDon.CMa, act =>
                    {
                        // The condition reads the whole source through s.Source. When it returns
                        // false, CMa is not written. The identical test is repeated on every
                        // NDTKhai member below, so changing the rule means editing each copy.
                        act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                        act.MapFrom(s => s.CMa);
                    })
                    .ForPath(d => d.DLTKhai.NDTKhai.HTHDon.KCMa, act =>
                    {
                        act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                        act.MapFrom(s => s.KCMa);
                    })
                        .ForPath(d => d.DLTKhai.NDTKhai.HTHDon.CMTMTTien, act =>
                        {
                            act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                            act.MapFrom(s => s.CMTMTTien == null ? null : s.CMTMTTien);
                        })
                           .ForPath(d => d.DLTKhai.NDTKhai.HTGDLHDDT.NNTDBKKhan, act =>
                           {
                               // The HTGDLHDDT flags follow the same guard as HTHDon. With
                               // LDKUNhiem of 1 or more, none of these members is written.
                               act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                               act.MapFrom(s => s.NNTDBKKhan);
                           })
                                .ForPath(d => d.DLTKhai.NDTKhai.HTGDLHDDT.NNTKTDNUBND, act =>
                                {
                                    act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                    act.MapFrom(s => s.NNTKTDNUBND);
                                })
                                 .ForPath(d => d.DLTKhai.NDTKhai.HTGDLHDDT.CDLTTDCQT, act =>
                                 {
                                     act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                     act.MapFrom(s => s.CDLTTDCQT);
                                 })
                                  .ForPath(d => d.DLTKhai.NDTKhai.HTGDLHDDT.CDLQTCTN, act =>
                                  {
                                      act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                      act.MapFrom(s => s.CDLQTCTN);
                                  })
                                .ForPath(d => d.DLTKhai.NDTKhai.PThuc.CDDu, act =>
                                {
                                    // The PThuc choices are guarded the same way, so they reach
                                    // the XML only for sources whose LDKUNhiem is null or below 1.
                                    act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                    act.MapFrom(s => s.CDDu);
                                })
                                .ForPath(d => d.DLTKhai.NDTKhai.PThuc.CBTHop, act =>
                                {
                                    act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                    act.MapFrom(s => s.CBTHop);
                                })

                                .ForPath(d => d.DLTKhai.NDTKhai.LHDSDung.HDGTGT, act =>
                                {
                                    // The LHDSDung invoice-type values use the same test. A null
                                    // LDKUNhiem copies HDGTGT, and LDKUNhiem 1 skips it because 1
                                    // is not below 1.
                                    act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                    act.MapFrom(s => s.HDGTGT);
                                })
                                .ForPath(d => d.DLTKhai.NDTKhai.LHDSDung.HDBHang, act =>
                                {
                                    act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                    act.MapFrom(s => s.HDBHang);
                                })
                                .ForPath(d => d.DLTKhai.NDTKhai.LHDSDung.HDBTSCong, act =>
                                {
                                    act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                    act.MapFrom(s => s.HDBTSCong);
                                })
                                .ForPath(d => d.DLTKhai.NDTKhai.LHDSDung.HDBHDTQGia, act =>
                                {
                                    act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                    act.MapFrom(s => s.HDBHDTQGia);
                                })
                                .ForPath(d => d.DLTKhai.NDTKhai.LHDSDung.HDKhac, act =>
                                {
                                    act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                    act.MapFrom(s => s.HDKhac);
                                })
                                .ForPath(d => d.DLTKhai.NDTKhai.LHDSDung.CTu, act =>
                                {
                                    // CTu is the last member mapped explicitly; every destination
                                    // member not configured above falls under the Ignore rule that
                                    // closes the chain.
                                    act.Condition(s => { return s.Source.LDKUNhiem == null || s.Source.LDKUNhiem < 1 ? true : false; });
                                    act.MapFrom(s => s.CTu);
                                })
                                   .ForAllOtherMembers(d => d.Ignore());
        }
    }
}
