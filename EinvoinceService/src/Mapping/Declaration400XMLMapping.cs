/*
 * Registers a mapping between Declaration400Model and BTHDLieu through MappingBase, and its Map
 * override adds no member rules in either direction.
 */
using Einvoince.DAL;
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.BTHDLieu;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Einvoince.Service.Mapping
{
    public class Declaration400XMLMapping : MappingBase<Declaration400Model, BTHDLieu>
    {

        protected override void Map(IMappingExpression<Declaration400Model, BTHDLieu> mapping, IMappingExpression<BTHDLieu, Declaration400Model> reserveMapping)
        {
           
        }
    }
}
