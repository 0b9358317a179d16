/*
 * Configures the social feed table, where Name becomes a non-null string column. No other property
 * of the entity is configured in this builder.
 */
using FluentMigrator.Builders.Create.Table;
using Nop.Core;
using Nop.Data;
using Nop.Data.Mapping.Builders;
using LinqToDB.Mapping;
using Nop.Core.Domain.Localization;
using ObneRia.Nop.Mappings.Data;
using ObneRia.Nop.Plugins.SocialFeed.Domain;

namespace ObneRia.Nop.Plugins.SocialFeed.Data.Mappings.Builders
{
    public class SocialFeedBuilder : NopEntityBuilder<Domain.SocialFeed>
    {
        /// <summary>
        /// Passing int.MaxValue as the size gives Name the largest string length FluentMigrator can
        /// request instead of a fixed limit.
        /// </summary>
        public override void MapEntity(CreateTableExpressionBuilder table)
        {
            table
                .WithColumn(nameof(Domain.SocialFeed.Name)).AsString(int.MaxValue).NotNullable();
        }
    }
}
