namespace Einvoince.Domain.EO
{
    using System;

    /// <summary>
    /// Names the table behind a model class, its primary key, and the column filled by the
    /// database when IsIdentity is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class SchemaAttribute : Attribute
    {
        public string Name { get; set; }
        public string PrimaryKey { get; set; }
        public bool IsIdentity { get; set; }
        public string AutoIDColumnName { get; set; }
        public string Comment { get; set; }
    }
}
