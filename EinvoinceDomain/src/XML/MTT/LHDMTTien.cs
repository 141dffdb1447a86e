using System.Collections.Generic;
using System.Xml.Serialization;

namespace Einvoince.Domain.XML.MTT
{
    /// <summary>
    /// Error list of the tax authority's reply to cash-register invoice data. Each LDo has the
    /// same elements as the notice reasons, so Einvoince.Domain.LDo is reused.
    /// </summary>
    [XmlRoot("LHDMTTien")]
    public class LHDMTTien
    {
        public DSLDo DSLDo { get; set; }
    }

    public class DSLDo
    {
        [XmlElement("LDo")]
        public List<Einvoince.Domain.LDo> LDo { get; set; }
    }
}
