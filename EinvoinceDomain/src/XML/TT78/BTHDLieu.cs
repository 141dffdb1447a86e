namespace Einvoince.Domain.XML.TT78.BTHDLieu
{
    /// <summary>
    /// Summary table named by Declaration400XMLMapping, which configures no member; the filled-in
    /// table is Einvoince.Domain.XML.TT78.TKhai400.BTHDLieu.
    /// </summary>
    public class BTHDLieu
    {
    }
}
