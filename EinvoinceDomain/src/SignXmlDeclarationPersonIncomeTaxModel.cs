/*
 * Holds the values for signing a declaration XML. The constructor presets Code to TKhai, sets Tag,
 * Id, SignatureId and SignaturePropertyId to NNT, and sets SignNew to 1. A caller therefore only
 * has to fill XmlString, SignId and SigningTime, unless it replaces a preset.
 */
using System;

namespace Einvoince.Domain
{
    public class SignXmlDeclarationPersonIncomeTaxModel
    {
        public string Code { get; set; }
        public string Id { get; set; }
        public string XmlString { get; set; }
        public string Tag { get; set; }
        public string SignatureId { get; set; }
        public long SignId { get; set; }
        public string SignaturePropertyId { get; set; }
        public DateTime SigningTime { get; set; }
        public int SignNew { get; set; }
        public SignXmlDeclarationPersonIncomeTaxModel()
        {
            Code = "TKhai";
            Tag = "NNT";
            Id = "NNT";
            SignatureId = "NNT";
            SignaturePropertyId = "NNT";
            SignNew = 1;
        }
    }
}
