-- Schema of the main database, generated once from its Entity Framework model (ObjectContext.CreateDatabaseScript).
create table [dbo].[BasePaints_Margin] (
    [BrandId] [int] not null,
    [ProductId] [int] not null,
    [BasepaintId] [int] not null,
    [CansizeId] [int] not null,
    [Margin1] [float] not null,
    [Margin2] [float] not null,
    [Delta] [float] not null,
    primary key ([BrandId], [ProductId], [BasepaintId], [CansizeId])
);
create table [dbo].[BasePaints_Price] (
    [BrandId] [int] not null,
    [ProductId] [int] not null,
    [BasepaintId] [int] not null,
    [CansizeId] [int] not null,
    [BasepaintCost] [float] null,
    [BasepaintTax] [float] null,
    [BasepaintMinPrice] [float] null,
    [BasepaintMaxDiscount] [float] null,
    [IgnoreColorantPricing] [bit] not null,
    primary key ([BrandId], [ProductId], [BasepaintId], [CansizeId])
);
create table [dbo].[BatchQualityControlDeltas] (
    [Lock] [int] not null identity,
    [DeltaLLow] [float] not null,
    [DeltaALow] [float] not null,
    [DeltaBLow] [float] not null,
    [DeltaCLow] [float] not null,
    [DeltaHLow] [float] not null,
    [DeltaLHigh] [float] not null,
    [DeltaAHigh] [float] not null,
    [DeltaBHigh] [float] not null,
    [DeltaCHigh] [float] not null,
    [DeltaHHigh] [float] not null,
    [DeltaE] [float] not null,
    primary key ([Lock])
);
create table [dbo].[CfgAcropolis] (
    [OptionName] [nvarchar](50) not null,
    [CurrentValue] [nvarchar](255) not null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [nvarchar](50) not null,
    [Valid] [bit] not null,
    primary key ([OptionName])
);
create table [dbo].[CfgBrands] (
    [BrandId] [int] not null,
    [BrandName] [nvarchar](50) not null,
    [DatabaseName] [nvarchar](50) not null,
    [DefaultBrand] [bit] not null,
    [ColorIndication] [bit] not null,
    [BrandValid] [bit] not null,
    [UserLevel] [smallint] not null,
    [CreateColor] [bit] null,
    [V2] [bit] not null,
    [DisplayOrder] [int] null,
    [Schema] [xml] null,
    primary key ([BrandId])
);
create table [dbo].[CfgBrandOrder] (
    [BrandId] [int] not null,
    [DisplayOrder] [int] not null,
    primary key ([BrandId])
);
create table [dbo].[CfgCanisterColorant] (
    [CanisterId] [int] not null,
    [DispenserId] [int] not null,
    [ColorantId] [int] not null,
    [ColorantVolume] [float] not null,
    [MaxCanisterVolume] [float] not null,
    [MinCanisterVolume] [float] not null,
    [LastDispense] [datetime] null,
    [UserLevel] [smallint] not null,
    primary key ([CanisterId], [DispenserId], [ColorantId])
);
create table [dbo].[CfgColor] (
    [OptionName] [nvarchar](50) not null,
    [CurrentValue] [nvarchar](255) not null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [nvarchar](50) not null,
    [Valid] [bit] not null,
    primary key ([OptionName])
);
create table [dbo].[CfgColorants] (
    [ColorantId] [int] not null,
    [ColorantName] [nvarchar](10) null,
    [Rgb] [nchar](6) null,
    [SpecificGravity] [real] null,
    primary key ([ColorantId])
);
create table [dbo].[CfgDispenser] (
    [DispenserId] [int] not null identity,
    [DispenserName] [nvarchar](50) not null,
    primary key ([DispenserId])
);
create table [dbo].[CfgDispenser_TintingSystems] (
    [DispenserID] [int] not null,
    [TintingSystemID] [int] not null,
    primary key ([DispenserID], [TintingSystemID])
);
create table [dbo].[CfgDispenserMC] (
    [DispenserId] [int] not null,
    [LastMCDate] [datetime] not null,
    [LastMCokay] [bit] not null,
    primary key ([DispenserId])
);
create table [dbo].[CfgDispenserOptions] (
    [DispenserId] [int] not null,
    [OptionName] [varchar](50) not null,
    [CurrentValue] [nvarchar](255) null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [varchar](50) not null,
    [Valid] [bit] not null,
    primary key ([DispenserId], [OptionName])
);
create table [dbo].[CfgGeneralSettings] (
    [OptionName] [nvarchar](50) not null,
    [CurrentValue] [nvarchar](255) not null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [nvarchar](50) not null,
    [Valid] [bit] not null,
    primary key ([OptionName])
);
create table [dbo].[CfgLayoutSettings] (
    [OptionName] [nvarchar](50) not null,
    [CurrentValue] [nvarchar](255) not null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [nvarchar](50) not null,
    [Valid] [bit] not null,
    primary key ([OptionName])
);
create table [dbo].[CfgMenu] (
    [MenuId] [int] not null,
    [Name] [varchar](50) not null,
    [UserLevel] [int] not null,
    primary key ([MenuId])
);
create table [dbo].[CfgMusicSettings] (
    [OptionName] [nvarchar](50) not null,
    [CurrentValue] [nvarchar](max) not null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [nvarchar](50) not null,
    [Valid] [bit] not null,
    primary key ([OptionName])
);
create table [dbo].[CfgPriceSettings] (
    [OptionName] [nvarchar](50) not null,
    [CurrentValue] [nvarchar](255) not null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [nvarchar](50) not null,
    [Valid] [bit] not null,
    primary key ([OptionName])
);
create table [dbo].[CfgPrinterSettings] (
    [OptionName] [nvarchar](50) not null,
    [CurrentValue] [nvarchar](255) not null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [nvarchar](50) not null,
    [Valid] [bit] not null,
    primary key ([OptionName])
);
create table [dbo].[CfgSchedules] (
    [Name] [nvarchar](128) not null,
    [ScheduleType] [int] not null,
    [Hour] [int] not null,
    [Minute] [int] not null,
    [Interval] [int] not null,
    [DayOfWeek] [int] not null,
    [DayOfMonth] [int] not null,
    [DayOccurence] [int] not null,
    [ActiveOnMonday] [bit] not null,
    [ActiveOnTuesday] [bit] not null,
    [ActiveOnWednesday] [bit] not null,
    [ActiveOnThursday] [bit] not null,
    [ActiveOnFriday] [bit] not null,
    [ActiveOnSaturday] [bit] not null,
    [ActiveOnSunday] [bit] not null,
    primary key ([Name])
);
create table [dbo].[CfgSkinning] (
    [SchemaId] [int] not null identity,
    [SchemaName] [varchar](50) not null,
    [SchemaXml] [xml] null,
    primary key ([SchemaId])
);
create table [dbo].[CfgSpectro] (
    [SpectroId] [int] not null,
    [SpectroName] [varchar](50) null,
    primary key ([SpectroId])
);
create table [dbo].[CfgSpectroOptions] (
    [SpectroId] [int] not null,
    [OptionName] [nvarchar](50) not null,
    [CurrentValue] [nvarchar](255) not null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [nvarchar](50) not null,
    [Valid] [bit] not null,
    primary key ([SpectroId], [OptionName])
);
create table [dbo].[CfgTintingSystems] (
    [TintingSystemId] [int] not null,
    [UnitId] [int] not null,
    [ShotSizeId] [int] not null,
    [OptionName] [varchar](100) not null,
    [CurrentValue] [varchar](50) null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [varchar](50) not null,
    [Valid] [bit] not null,
    primary key ([TintingSystemId])
);
create table [dbo].[CFGTintingSystem_Colorants] (
    [TintingSystemID] [int] not null,
    [ColorantID] [int] not null,
    primary key ([TintingSystemID], [ColorantID])
);
create table [dbo].[CfgTintingSystem_Colorants] (
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    primary key ([TintingSystemId], [ColorantId])
);
create table [dbo].[Colorants_Price] (
    [ColorantId] [int] not null,
    [Cost] [float] null,
    [Tax] [float] null,
    [Margin] [float] null,
    primary key ([ColorantId])
);
create table [dbo].[DefaultDispenserOptions] (
    [OptionName] [nvarchar](50) not null,
    [CurrentValue] [nvarchar](255) not null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [nvarchar](50) not null,
    [Valid] [bit] not null,
    primary key ([OptionName])
);
create table [dbo].[DefaultSpectroOptions] (
    [SpectroId] [int] not null,
    [OptionName] [nvarchar](50) not null,
    [CurrentValue] [nvarchar](255) not null,
    [InputData] [nvarchar](255) not null,
    [InputType] [varchar](50) not null,
    [UserLevel] [smallint] not null,
    [DataType] [nvarchar](50) not null,
    [Valid] [bit] not null,
    primary key ([SpectroId], [OptionName])
);
create table [dbo].[ExtSysInfoCmm] (
    [Id] [int] not null identity,
    [EntryType] [nvarchar](max) null,
    [EntryDate] [datetime] not null,
    [EntryValue] [nvarchar](max) null,
    primary key ([Id])
);
create table [dbo].[Language] (
    [IsoCode] [nvarchar](50) not null,
    [LanguageId] [int] null,
    [Name] [nvarchar](50) null,
    [Table] [nvarchar](50) null,
    [Font] [nvarchar](20) null,
    [SublanguageId] [int] null,
    [LanguageGroupId] [int] null,
    [CodePage] [int] null,
    [CharSet] [int] null,
    [Valid] [bit] not null,
    primary key ([IsoCode])
);
create table [dbo].[PriceGroups_BrandPrice] (
    [BrandId] [int] not null,
    [PriceGroup] [int] not null,
    [Price] [float] null,
    primary key ([BrandId], [PriceGroup])
);
create table [dbo].[PriceGroups_Price] (
    [PriceGroup] [int] not null,
    [Price] [float] null,
    primary key ([PriceGroup])
);
create table [dbo].[PriceVersion] (
    [PriceVersionId] [int] not null identity,
    [Version] [nvarchar](255) null,
    primary key ([PriceVersionId])
);
create table [dbo].[QueuedJobs] (
    [Identifier] [uniqueidentifier] not null,
    [DateQueued] [datetime] not null,
    [JobType] [int] not null,
    [Data] [nvarchar](max) null,
    primary key ([Identifier])
);
create table [dbo].[Reflectances] (
    [ReflectanceId] [int] not null,
    [CieL] [float] not null,
    [Ciea] [float] not null,
    [Cieb] [float] not null,
    [Rgb] [nvarchar](max) null,
    [Data] [nvarchar](max) null,
    [Acc] [nvarchar](max) null,
    [GlossDataColor] [float] null,
    [Gloss2014] [float] null,
    primary key ([ReflectanceId])
);
create table [dbo].[Roles] (
    [RoleId] [int] not null,
    [RoleName] [varchar](50) not null,
    [UserLevelId] [int] not null,
    primary key ([RoleId])
);
create table [dbo].[RunningBrandOutputOperations] (
    [Mix2WinBrandName] [nvarchar](128) not null,
    [ReadyToBeApplied] [bit] not null,
    [Type] [int] not null,
    [ReplacingInProgress] [bit] not null,
    primary key ([Mix2WinBrandName])
);
create table [dbo].[Shotsizes] (
    [ShotsizeId] [int] not null identity,
    [Name] [nvarchar](max) null,
    [ShortName] [nvarchar](max) null,
    [Amount] [float] not null,
    [UnitId] [int] not null,
    primary key ([ShotsizeId])
);
create table [dbo].[Substrates] (
    [SubstrateId] [int] not null identity,
    [Name] [nvarchar](max) null,
    [ReflectanceId] [int] null,
    primary key ([SubstrateId])
);
create table [dbo].[TintingSystemCombis] (
    [TSCombiId] [int] not null,
    [TSCombiName] [nvarchar](255) not null,
    primary key ([TSCombiId])
);
create table [dbo].[TintingSystem_TSCombi] (
    [TsCombiId] [int] not null,
    [TintingSystemId] [int] not null,
    primary key ([TsCombiId], [TintingSystemId])
);
create table [dbo].[Translations] (
    [ID] [int] not null,
    [Autoinc] [int] not null,
    [FontColor] [nvarchar](6) null,
    [BackgroundColor] [nvarchar](6) null,
    primary key ([ID])
);
create table [dbo].[TSCombi_Canister_Colorant] (
    [TSCombiId] [int] not null,
    [CanisterId] [int] not null,
    [ColorantId] [int] not null,
    primary key ([TSCombiId], [CanisterId], [ColorantId])
);
create table [dbo].[Units] (
    [UnitId] [int] not null identity,
    [Name] [nvarchar](max) null,
    [ShortName] [nvarchar](max) null,
    [ConversionFactor] [float] not null,
    [IsVolume] [bit] not null,
    [DisplayOrder] [int] not null,
    primary key ([UnitId])
);
create table [dbo].[UsedAntiCounterfitCodes] (
    [AntiCounterfitCode] [nvarchar](128) not null,
    primary key ([AntiCounterfitCode])
);
create table [dbo].[Users] (
    [UserId] [int] not null,
    [UserName] [varchar](50) not null,
    [Password] [varchar](50) not null,
    [RoleId] [int] not null,
    primary key ([UserId])
);
create table [dbo].[UserLevels] (
    [UserLevelId] [int] not null,
    [UserLevel] [int] not null,
    [Password] [varchar](50) not null,
    [EnableLogin] [bit] null,
    primary key ([UserLevelId])
);
create table [dbo].[versionInfo] (
    [Id] [int] not null identity,
    [Version] [nvarchar](50) not null,
    [Date] [datetime] null,
    [Change] [nvarchar](255) null,
    [Signature] [nvarchar](50) null,
    primary key ([Id])
);
alter table [dbo].[CfgCanisterColorant] add constraint [CfgColorant_CfgCanisterColorants] foreign key ([ColorantId]) references [dbo].[CfgColorants]([ColorantId]);
alter table [dbo].[CfgCanisterColorant] add constraint [CfgDispenser_CfgCanisterColorants] foreign key ([DispenserId]) references [dbo].[CfgDispenser]([DispenserId]);
alter table [dbo].[CfgDispenserOptions] add constraint [CfgDispenser_CfgDispenserOptions] foreign key ([DispenserId]) references [dbo].[CfgDispenser]([DispenserId]);
alter table [dbo].[CfgDispenser_TintingSystems] add constraint [CfgDispenser_CfgTintingSystems_Source] foreign key ([DispenserID]) references [dbo].[CfgDispenser]([DispenserId]) on delete cascade;
alter table [dbo].[CfgDispenser_TintingSystems] add constraint [CfgDispenser_CfgTintingSystems_Target] foreign key ([TintingSystemID]) references [dbo].[CfgTintingSystems]([TintingSystemId]) on delete cascade;
alter table [dbo].[CfgSpectroOptions] add constraint [CfgSpectro_CfgSpectroOptions] foreign key ([SpectroId]) references [dbo].[CfgSpectro]([SpectroId]);
alter table [dbo].[CFGTintingSystem_Colorants] add constraint [CfgTintingSystem_CfgColorants_Source] foreign key ([TintingSystemID]) references [dbo].[CfgTintingSystems]([TintingSystemId]) on delete cascade;
alter table [dbo].[CFGTintingSystem_Colorants] add constraint [CfgTintingSystem_CfgColorants_Target] foreign key ([ColorantID]) references [dbo].[CfgColorants]([ColorantId]) on delete cascade;
alter table [dbo].[CfgTintingSystems] add constraint [CfgTintingSystem_Shotsize] foreign key ([ShotSizeId]) references [dbo].[Shotsizes]([ShotsizeId]) on delete cascade;
alter table [dbo].[CfgTintingSystems] add constraint [CfgTintingSystem_Unit] foreign key ([UnitId]) references [dbo].[Units]([UnitId]) on delete cascade;
alter table [dbo].[Users] add constraint [Role_Users] foreign key ([RoleId]) references [dbo].[Roles]([RoleId]);
alter table [dbo].[Shotsizes] add constraint [Shotsize_Unit] foreign key ([UnitId]) references [dbo].[Units]([UnitId]) on delete cascade;
alter table [dbo].[Substrates] add constraint [Substrate_Reflectance] foreign key ([ReflectanceId]) references [dbo].[Reflectances]([ReflectanceId]);
alter table [dbo].[Roles] add constraint [UserLevel_Roles] foreign key ([UserLevelId]) references [dbo].[UserLevels]([UserLevelId]);
