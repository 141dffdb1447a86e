using AutoMapper;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// The profiles were written when a source member was skipped with Ignore(); AutoMapper 10
    /// calls the same setting DoNotValidate().
    /// </summary>
    public static class SourceMemberIgnore
    {
        public static void Ignore(this ISourceMemberConfigurationExpression expression)
        {
            expression.DoNotValidate();
        }
    }
}
