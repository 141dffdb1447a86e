namespace Einvoince.Domain.EO
{
    using System;

    /// <summary>
    /// Marks a display property whose value is derived from another property of the same model;
    /// Name is the source property (e.g. BranchName from BranchId).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ConvertDataAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
