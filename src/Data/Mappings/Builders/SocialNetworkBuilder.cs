/*
 * Configures the social network table, where Type is stored as a non-null integer column and Name
 * as a non-null string of maximum size.
 */
using FluentMigrator.Builders.Create.Table;
using Nop.Core;
using Nop.Data;
using Nop.Data.Mapping.Builders;
using LinqToDB.Mapping;
using ObneRia.Nop.Plugins.SocialFeed.Domain;

namespace ObneRia.Nop.Plugins.SocialFeed.Data.Mappings.Builders
{
    public class SocialNetworkBuilder : NopEntityBuilder<SocialNetwork>
    {
        /// <summary>
        /// Type is an enum, so the column holds its integer value, which the social page's switch
        /// later reads back as SocialNetworkType.
        /// </summary>
        public override void MapEntity(CreateTableExpressionBuilder table)
        {
            table
                .WithColumn(nameof(SocialNetwork.Type)).AsInt32().NotNullable()
                .WithColumn(nameof(SocialNetwork.Name)).AsString(int.MaxValue).NotNullable()
            ;
        }
    }
}
