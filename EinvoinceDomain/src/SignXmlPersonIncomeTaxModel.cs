/*
 * Holds the values for signing an XML document. Its shape matches
 * SignXmlDeclarationPersonIncomeTaxModel, except that SignId is a string here. The constructor
 * presets Code CTu, Tag and Id DLCTu, both signature ids TCTTNhap, and SignNew 1, leaving
 * XmlString, SignId and SigningTime to the caller.
 */
using System;

namespace Einvoince.Domain
{
    public class SignXmlPersonIncomeTaxModel
    {
        public string Code { get; set; }
        public string Id { get; set; }
        public string XmlString { get; set; }
        public string Tag { get; set; }
        public string SignatureId { get; set; }
        public string SignId { get; set; }
        public string SignaturePropertyId { get; set; }
        public DateTime SigningTime { get; set; }
        public int SignNew { get; set; }
        public SignXmlPersonIncomeTaxModel()
        {
            Code = "CTu";
            //ký cho tờ khai thuế thu nhập cá nhân
            Tag = "DLCTu";
            Id = "DLCTu";
            SignatureId = "TCTTNhap";
            SignaturePropertyId = "TCTTNhap";
            SignNew = 1;
        }
    }
}
