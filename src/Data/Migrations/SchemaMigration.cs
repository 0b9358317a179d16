/*
 * Creates or updates the two plugin tables on Up and deletes both on Down, through helpers of the
 * base migration class. The table names must match those in NameCompatibility, which maps the
 * entities onto these tables.
 */
using FluentMigrator;
using ObneRia.Nop.Framework.Migrations;
using Nop.Data.Migrations;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;

namespace ObneRia.Nop.Plugins.SocialFeed.Data.Migrations
{
    [NopMigration("2020/04/29 09:00:00:0000000", "Social Feed base schema", MigrationProcessType.NoMatter)]
    public class SchemaMigration: BasenorveRiaSchemaMigration
    {
        public SchemaMigration(IMigrationManager migrationManager)
            :base(migrationManager)
        {
        }

        public override void Up()
        {
            this.CreateOrUpdateTableIfExist<Domain.SocialFeed>(Plugin.SocialFeedTableName);
            this.CreateOrUpdateTableIfExist<SocialNetwork>(Plugin.SocialNetworkTableName);
        }

        public override void Down()
        {
            DeleteTablesIfExist(new string[] {Plugin.SocialFeedTableName, Plugin.SocialNetworkTableName});
        }
    }
}
