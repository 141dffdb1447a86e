namespace Einvoince.Domain
{
    /// <summary>Declaration400.Status given by the tax authority's reply: 4 accepted.</summary>
    public enum EnumDeclarationStatus
    {
        Ok = 4
    }

    /// <summary>Declaration.Status of an accepted declaration superseded by a newer one.</summary>
    public enum DeclareStatus
    {
        DecalareSuccessAlreadCancel = 6
    }

    /// <summary>Declaration300 (form 04/SS) status: 0 new, not yet signed.</summary>
    public enum SS04Status
    {
        NOT_SIGNED = 0
    }

    /// <summary>Declaration300Detail.Type: 5 cancellation, 6 explanation.</summary>
    public enum SS04Type
    {
        SS04_DECLARATION_CANCEL = 5,
        SS04_DECLARATION_EXPLAIN_INVOICE = 6
    }
}
