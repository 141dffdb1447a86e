namespace Einvoince.Domain.XML
{
    /// <summary>
    /// Imported with "using static" by DeclarationDelegateXMLMapping, which uses none of its
    /// members, so it declares none.
    /// </summary>
    public static class EnumXML
    {
    }
}
