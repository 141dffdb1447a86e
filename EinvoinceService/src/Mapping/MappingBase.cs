/*
 * Gathers the MappingBase subclasses in this assembly's mapping namespace into one AutoMapper
 * configuration. Each subclass's constructor creates both direction maps and hands them to its Map
 * override. InitializeAutoMapper adds each found type as a profile, then sets the static flag.
 */
using AutoMapper;
using System;
using System.Linq;
using System.Reflection;

namespace Einvoince.Service.Mapping
{
    public abstract class MappingBase<TEntity, TModel> : Profile
    {

        protected abstract void Map(IMappingExpression<TEntity, TModel> mapping, IMappingExpression<TModel, TEntity> reserveMapping);

        public MappingBase()
        {

            // The override runs inside the base constructor, before any subclass constructor body.
            Map(CreateMap<TEntity, TModel>(), CreateMap<TModel, TEntity>());
        }
    }


    public static class MappingProfile
    {
        /// <summary>
        /// 映射配置是否已初始化
        /// </summary>
        public static bool Map;

        private const string namespaceModel = "Einvoince.Service.Mapping";

        /// <summary>
        /// 添加映射配置
        /// </summary>
        public static MapperConfiguration InitializeAutoMapper()
        {
            var config =       new MapperConfiguration(cfg =>
            {
                //根据命名空间批量加载映射配置

                Type entitySetControllerType = typeof(MappingBase<,>);

                // Only types whose direct base type is a MappingBase<,> construction qualify, so a
                // class two levels below MappingBase is skipped.
                var mappingTypes = typeof(MappingProfile).Assembly
                    .GetTypes()
                    .Where(x => x.BaseType != null && x.BaseType.IsGenericType && entitySetControllerType == x.BaseType.GetGenericTypeDefinition() && x.Namespace != null && x.Namespace.StartsWith(namespaceModel))
                    .ToList();
                foreach (var model in mappingTypes)
                {
                    cfg.AddProfile(model);
                }
            });
            // Set only after the MapperConfiguration constructor has run the delegate, so a
            // profile that throws leaves it false.
            Map= true;
            return config;
        }
    }
}
