using System.Xml.Serialization;

namespace Einvoince.Domain.XML.TT78.TDiep
{
    /// <summary>
    /// Empty data element of a message; it is serialised as &lt;DLieu/&gt; and the signed invoices
    /// are appended to it afterwards.
    /// </summary>
    [XmlRoot("DLieu")]
    public class DLieu
    {
    }
}
