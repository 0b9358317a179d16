/*
 * Converts LinqToTwitter statuses and users into this plugin's display models through the
 * framework's MapTo helper, and offers an AutoMapper configuration helper that switches off
 * mapping for destination members the source type lacks.
 */
using AutoMapper;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter;
using ObneRia.Nop.Framework.AutoMapper;
using LinqToTwitter;
using System.Reflection;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelMapping
{
    public static class MappingExtensions
    {
        public static StatusModel ToModel(this Status status)
        {
            return status.MapTo<Status, StatusModel>();
        }

        public static UserModel ToModel(this User user)
        {
            return user.MapTo<User, UserModel>();
        }

        /// <summary>
        /// Walks every public instance property of TDestination and tells AutoMapper to ignore it
        /// when TSource has no public instance property of the same name, so the mapping does not
        /// report it as unmapped. For example, a destination property named UserModel is ignored
        /// unless the source type declares a public UserModel property. Properties that do exist
        /// are left to the normal mapping, and the same expression is returned so calls can be
        /// chained.
        /// </summary>
        public static IMappingExpression<TSource, TDestination> IgnoreAllNonExisting<TSource, TDestination>(
            this IMappingExpression<TSource, TDestination> expression)
        {
            var flags = BindingFlags.Public | BindingFlags.Instance;
            var sourceType = typeof(TSource);
            var destinationProperties = typeof(TDestination).GetProperties(flags);

            foreach (var property in destinationProperties)
            {
                if (sourceType.GetProperty(property.Name, flags) == null)
                {
                    expression.ForMember(property.Name, opt => opt.Ignore());
                }
            }

            return expression;
        }
    }
}
