/*
 * Creates the first version of the configuration database schema: seven tables, a primary key and
 * a unique index on each ID column, and the foreign keys that tie the tables together. Run builds
 * the whole script as one text and cuts it into batches at each GO. It runs each non-blank batch
 * through the command the caller passes in, so that command must already be bound to an open
 * connection. Batches run in order and nothing here catches failures, so an error stops the
 * remaining batches and leaves the ones already run in place.
 */
using System;
using System.Text;
using System.Data.Common;
using System.Data.SqlServerCe;

namespace Cydemex.TalroZa.Server.Configuration.Data.Scripts
{
	internal sealed class Ver_1_0_0_CreateDatabaseTables : ConfigurationDatabaseScriptBase
	{
		public override void Run(DbCommand dbCommand)
		{
			StringBuilder sb = new StringBuilder();
			// The order in the script matters: every table exists before any constraint is added,
			// and the primary keys come before the foreign keys that point at them. Connections,
			// CustomConfigurations and Customers each use their own ID as a foreign key to
			// Configurations. A row in any of them therefore needs a Configurations row with the
			// same ID, and it is removed when that row is deleted. Deleting a Customers row is
			// refused while Connections rows still point at it.
			sb.AppendLine(@"
				CREATE TABLE [Configurations] (
					[ID] uniqueidentifier NOT NULL
				);
				GO
				CREATE TABLE [ConfigurationsSettings] (
					[ID] uniqueidentifier NOT NULL
				, [ConfigurationID] uniqueidentifier NOT NULL
				, [ClassID] uniqueidentifier NOT NULL
				, [ClassName] nvarchar(50) NOT NULL
				, [ClassVersion] numeric(18,0) NULL
				, [ClassContext] ntext NULL
				, [DateChanged] datetime NULL
				);
				GO
				CREATE TABLE [Connections] (
					[ID] uniqueidentifier NOT NULL
				, [CustomerID] uniqueidentifier NOT NULL
				, [Name] nvarchar(255) NULL
				, [Description] nvarchar(255) NULL
				, [DatabaseServerName] nvarchar(255) NULL
				, [DatabaseName] nvarchar(255) NULL
				, [DatabaseUserName] nvarchar(255) NULL
				, [DatabaseUserPassword] nvarchar(255) NULL
				, [HostHeader] nvarchar(255) NULL
				, [RunScheduler] bit NULL
				, [UseAsRecruitAlias] bit NULL
				, [UseAsTidterminalAlias] bit NULL
				, [TalroZaStartupParameters] nvarchar(255) NULL
				, [CircumventIEBug] bit NULL
				, [ReportErrorToCydemex] bit NULL
				, [DateChanged] datetime NULL
				);
				GO
				CREATE TABLE [CustomConfigurations] (
					[ID] uniqueidentifier NOT NULL
				, [ClassName] nvarchar(255) NOT NULL
				, [DateChanged] datetime NULL
				);
				GO
				CREATE TABLE [Customers] (
					[ID] uniqueidentifier NOT NULL
			  , [CustomerNR] nvarchar(255) NULL
				, [Name] nvarchar(255) NOT NULL
				, [Description] nvarchar(255) NULL
				, [DateChanged] datetime NULL
				);
				GO
				CREATE TABLE [DatabaseVersion] (
					[ID] uniqueidentifier NOT NULL
				, [Major] int NOT NULL
				, [Minor] int NOT NULL
				, [Build] int NOT NULL
				, [ScripterID] uniqueidentifier NULL
				);
				GO
				CREATE TABLE [RekrytFiles] (
					[ID] uniqueidentifier NOT NULL
				, [Path] nvarchar(255) NULL
				, [Data] ntext NULL
				, [DateCreated] datetime NULL
				, [DateChanged] datetime NULL
				);
				GO
				ALTER TABLE [Configurations] ADD CONSTRAINT [PK_Configurations] PRIMARY KEY ([ID]);
				GO
				ALTER TABLE [ConfigurationsSettings] ADD CONSTRAINT [PK_ConfigurationsSettings] PRIMARY KEY ([ID]);
				GO
				ALTER TABLE [Connections] ADD CONSTRAINT [PK_Connections] PRIMARY KEY ([ID]);
				GO
				ALTER TABLE [CustomConfigurations] ADD CONSTRAINT [PK_CustomConfigurations] PRIMARY KEY ([ID]);
				GO
				ALTER TABLE [Customers] ADD CONSTRAINT [PK_Customers] PRIMARY KEY ([ID]);
				GO
				ALTER TABLE [DatabaseVersion] ADD CONSTRAINT [PK_DatabaseVersion] PRIMARY KEY ([ID]);
				GO
				ALTER TABLE [RekrytFiles] ADD CONSTRAINT [PK_RekrytFiles] PRIMARY KEY ([ID]);
				GO
				CREATE UNIQUE INDEX [UQ__Configurations__000000000000008D] ON [Configurations] ([ID] ASC);
				GO
				CREATE UNIQUE INDEX [UQ__ConfigurationsSettings__0000000000000092] ON [ConfigurationsSettings] ([ID] ASC);
				GO
				CREATE UNIQUE INDEX [UQ__Connections__0000000000000097] ON [Connections] ([ID] ASC);
				GO
				CREATE UNIQUE INDEX [UQ__CustomConfigurations__00000000000000A0] ON [CustomConfigurations] ([ID] ASC);
				GO
				CREATE UNIQUE INDEX [UQ__Customers__00000000000000A9] ON [Customers] ([ID] ASC);
				GO
				CREATE UNIQUE INDEX [UQ__DatabaseVersion__00000000000000B2] ON [DatabaseVersion] ([ID] ASC);
				GO
				CREATE UNIQUE INDEX [UQ__RekrytFiles__00000000000000B7] ON [RekrytFiles] ([ID] ASC);
				GO
				ALTER TABLE [ConfigurationsSettings] ADD CONSTRAINT [FK_ConfigurationsSettings_Configurations] FOREIGN KEY ([ConfigurationID]) REFERENCES [Configurations]([ID]) ON DELETE CASCADE ON UPDATE CASCADE;
				GO
				ALTER TABLE [Connections] ADD CONSTRAINT [FK_Connections_Configurations] FOREIGN KEY ([ID]) REFERENCES [Configurations]([ID]) ON DELETE CASCADE ON UPDATE CASCADE;
				GO
				ALTER TABLE [Connections] ADD CONSTRAINT [FK_Connections_Customers] FOREIGN KEY ([CustomerID]) REFERENCES [Customers]([ID]) ON DELETE NO ACTION ON UPDATE NO ACTION;
				GO
				ALTER TABLE [CustomConfigurations] ADD CONSTRAINT [FK_CustomConfigurations_Configurations] FOREIGN KEY ([ID]) REFERENCES [Configurations]([ID]) ON DELETE CASCADE ON UPDATE CASCADE;
				GO
				ALTER TABLE [Customers] ADD CONSTRAINT [FK_Customers_Configurations] FOREIGN KEY ([ID]) REFERENCES [Configurations]([ID]) ON DELETE CASCADE ON UPDATE CASCADE;
				GO
			");


			// The split matches the uppercase text GO anywhere, not only on its own line, so new
			// script text must not contain that sequence elsewhere. RemoveEmptyEntries drops only
			// zero-length pieces, and the pieces between batches still hold newlines and tabs.
			string[] split = sb.ToString().Split(new string[] { "GO" }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var item in split)
			{
				// Skips the whitespace-only pieces, such as the one left after the final GO, which
				// would otherwise be sent as an empty command.
				if (item.Trim().Length > 0)
				{
					// The same command object is reused for every batch, so its text is
					// overwritten each time.
					dbCommand.CommandText = item;
					dbCommand.ExecuteNonQuery();
				}
			}
		}
	}

}
