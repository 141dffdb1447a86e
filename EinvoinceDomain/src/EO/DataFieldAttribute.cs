namespace Einvoince.Domain.EO
{
    using System;

    /// <summary>
    /// Describes the table column behind a model property: its name, default value, database type,
    /// and whether it is (part of) the primary key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class DataFieldAttribute : Attribute
    {
        public string ColumnName { get; set; }
        public string DefaultValue { get; set; }
        public string DbType { get; set; }
        public string Comment { get; set; }
        public bool IsPrimaryKey { get; set; }
    }
}
