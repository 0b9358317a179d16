/*
 * Maps the two entity types onto their prefixed table names for the data layer. The column map is
 * empty, so columns keep their property names.
 */
using System;
using System.Collections.Generic;
using LinqToDB.Mapping;
using Nop.Data.Mapping;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;

namespace ObneRia.Nop.Plugins.SocialFeed.Data.Mappings
{
    public class NameCompatibility : INameCompatibility
    {
        /// <summary>
        /// A new dictionary is built on every access to this property.
        /// </summary>
        public Dictionary<Type, string> TableNames => new Dictionary<Type, string>
        {
            { typeof(Domain.SocialFeed), Plugin.SocialFeedTableName },
            { typeof(SocialNetwork), Plugin.SocialNetworkTableName }
        };

        public Dictionary<(Type, string), string> ColumnName => new Dictionary<(Type, string), string>
        {
        };
    }
}
