-- Schema of the brand database, generated once from its Entity Framework model (ObjectContext.CreateDatabaseScript).
-- The user database holds the brand tables too (its model derives from the brand model) and gets them from its own
-- script first, so each table and constraint here is created only where it is missing.
IF OBJECT_ID(N'[dbo].[Brands]', N'U') IS NULL
create table [dbo].[Brands] (
    [BrandId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [UnitId] [int] not null,
    [InShopCalctypeId] [int] not null,
    primary key ([BrandId])
);
IF OBJECT_ID(N'[dbo].[BrandCansizes]', N'U') IS NULL
create table [dbo].[BrandCansizes] (
    [BrandId] [int] not null,
    [CansizeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [DisplayOrder] [int] null,
    primary key ([BrandId], [CansizeId])
);
IF OBJECT_ID(N'[dbo].[BrandColorants]', N'U') IS NULL
create table [dbo].[BrandColorants] (
    [BrandId] [int] not null,
    [ColorantId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [Barcode] [nvarchar](50) null,
    [Classification] [nvarchar](50) null,
    primary key ([BrandId], [ColorantId])
);
IF OBJECT_ID(N'[dbo].[BrandColorCollections]', N'U') IS NULL
create table [dbo].[BrandColorCollections] (
    [BrandId] [int] not null,
    [ColorCollectionId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [DisplayOrder] [int] null,
    [InShopCalctypeId] [int] null,
    primary key ([BrandId], [ColorCollectionId])
);
IF OBJECT_ID(N'[dbo].[BrandLanguages]', N'U') IS NULL
create table [dbo].[BrandLanguages] (
    [BrandId] [int] not null,
    [LanguageId] [int] not null,
    primary key ([BrandId], [LanguageId])
);
IF OBJECT_ID(N'[dbo].[BrandRemarks]', N'U') IS NULL
create table [dbo].[BrandRemarks] (
    [BrandId] [int] not null,
    [RemarkId] [int] not null,
    primary key ([BrandId], [RemarkId])
);
IF OBJECT_ID(N'[dbo].[Cansizes]', N'U') IS NULL
create table [dbo].[Cansizes] (
    [CansizeId] [int] not null,
    [Contents] [float] not null,
    [UnitId] [int] not null,
    primary key ([CansizeId])
);
IF OBJECT_ID(N'[dbo].[Colors]', N'U') IS NULL
create table [dbo].[Colors] (
    [ColorId] [int] not null,
    [IsReadymixColor] [bit] not null,
    [IsGccrColor] [bit] not null,
    [OwnerTypeId] [int] null,
    primary key ([ColorId])
);
IF OBJECT_ID(N'[dbo].[Colorants]', N'U') IS NULL
create table [dbo].[Colorants] (
    [ColorantId] [int] not null,
    [Density] [float] null,
    [Rgb] [int] not null,
    primary key ([ColorantId])
);
IF OBJECT_ID(N'[dbo].[ColorClasses]', N'U') IS NULL
create table [dbo].[ColorClasses] (
    [ColorClassId] [int] not null,
    [ColorClassTypeId] [int] not null,
    primary key ([ColorClassId])
);
IF OBJECT_ID(N'[dbo].[ColorClassNames]', N'U') IS NULL
create table [dbo].[ColorClassNames] (
    [ColorClassId] [int] not null,
    [LanguageId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    primary key ([ColorClassId], [LanguageId])
);
IF OBJECT_ID(N'[dbo].[ColorClassTypes]', N'U') IS NULL
create table [dbo].[ColorClassTypes] (
    [ColorClassTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [DisplayOrder] [int] not null,
    primary key ([ColorClassTypeId])
);
IF OBJECT_ID(N'[dbo].[ColorCollections]', N'U') IS NULL
create table [dbo].[ColorCollections] (
    [ColorCollectionId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    primary key ([ColorCollectionId])
);
IF OBJECT_ID(N'[dbo].[ColorCollectionColors]', N'U') IS NULL
create table [dbo].[ColorCollectionColors] (
    [ColorCollectionColorId] [int] not null,
    [ColorCollectionId] [int] not null,
    [ColorId] [int] not null,
    [PageNr] [int] null,
    [RowNr] [int] null,
    [ColumnNr] [int] null,
    [Barcode] [nvarchar](50) null,
    [PageName] [nvarchar](50) null,
    [RowName] [nvarchar](50) null,
    [ColumnName] [nvarchar](50) null,
    [DisplayLocation] [nvarchar](255) null,
    primary key ([ColorCollectionColorId])
);
IF OBJECT_ID(N'[dbo].[ColorCollectionColorColorClasses]', N'U') IS NULL
create table [dbo].[ColorCollectionColorColorClasses] (
    [ColorCollectionColorId] [int] not null,
    [ColorClassId] [int] not null,
    primary key ([ColorCollectionColorId], [ColorClassId])
);
IF OBJECT_ID(N'[dbo].[ColorCollectionColorNames]', N'U') IS NULL
create table [dbo].[ColorCollectionColorNames] (
    [ColorNameId] [int] not null,
    [OriginId] [int] not null,
    [ColorCollectionColorId] [int] not null,
    [LanguageId] [int] not null,
    [DisplayOrder] [int] not null,
    [ColorNameTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [SearchName] [nvarchar](255) null,
    primary key ([ColorNameId], [OriginId])
);
IF OBJECT_ID(N'[dbo].[ColorCollectionColorRemarks]', N'U') IS NULL
create table [dbo].[ColorCollectionColorRemarks] (
    [ColorCollectionColorId] [int] not null,
    [RemarkId] [int] not null,
    [DisplayOrder] [int] not null,
    primary key ([ColorCollectionColorId], [RemarkId])
);
IF OBJECT_ID(N'[dbo].[ColorNameTypes]', N'U') IS NULL
create table [dbo].[ColorNameTypes] (
    [ColorNameTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    [DisplayOrder] [int] not null,
    primary key ([ColorNameTypeId])
);
IF OBJECT_ID(N'[dbo].[ColorProductAvailability]', N'U') IS NULL
create table [dbo].[ColorProductAvailability] (
    [ColorId] [int] not null,
    [ProductId] [int] not null,
    [Availability] [int] not null,
    primary key ([ColorId], [ProductId])
);
IF OBJECT_ID(N'[dbo].[ColorReflectances]', N'U') IS NULL
create table [dbo].[ColorReflectances] (
    [ColorId] [int] not null,
    [TintingSystemId] [int] not null,
    [ReflectanceId] [int] not null,
    primary key ([ColorId], [TintingSystemId])
);
IF OBJECT_ID(N'[dbo].[ColorRemarks]', N'U') IS NULL
create table [dbo].[ColorRemarks] (
    [ColorId] [int] not null,
    [RemarkId] [int] not null,
    primary key ([ColorId], [RemarkId])
);
IF OBJECT_ID(N'[dbo].[ColorSchemes]', N'U') IS NULL
create table [dbo].[ColorSchemes] (
    [ColorCollectionColorId] [int] not null,
    [ColorSchemeTypeId] [int] not null,
    [RelatedColorCollectionColorId] [int] not null,
    primary key ([ColorCollectionColorId], [ColorSchemeTypeId])
);
IF OBJECT_ID(N'[dbo].[ColorSchemeTypes]', N'U') IS NULL
create table [dbo].[ColorSchemeTypes] (
    [ColorSchemeTypeId] [int] not null identity,
    [Name] [nvarchar](255) not null,
    primary key ([ColorSchemeTypeId])
);
IF OBJECT_ID(N'[dbo].[CompositeColorCollections]', N'U') IS NULL
create table [dbo].[CompositeColorCollections] (
    [ColorCollectionId] [int] not null,
    [ComponentId] [int] not null,
    [DisplayOrder] [int] not null,
    primary key ([ColorCollectionId], [ComponentId])
);
IF OBJECT_ID(N'[dbo].[CriteriaSets]', N'U') IS NULL
create table [dbo].[CriteriaSets] (
    [CriteriaSetId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [Data] [xml] not null,
    primary key ([CriteriaSetId])
);
IF OBJECT_ID(N'[dbo].[DispenseSpeedTypes]', N'U') IS NULL
create table [dbo].[DispenseSpeedTypes] (
    [DispenseSpeedTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    [DisplayOrder] [int] not null,
    primary key ([DispenseSpeedTypeId])
);
IF OBJECT_ID(N'[dbo].[InShopCalctypes]', N'U') IS NULL
create table [dbo].[InShopCalctypes] (
    [InShopCalctypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    primary key ([InShopCalctypeId])
);
IF OBJECT_ID(N'[dbo].[Languages]', N'U') IS NULL
create table [dbo].[Languages] (
    [LanguageId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    primary key ([LanguageId])
);
IF OBJECT_ID(N'[dbo].[Mix2WinBrands]', N'U') IS NULL
create table [dbo].[Mix2WinBrands] (
    [Mix2WinBrandId] [int] not null,
    [GlobalId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    [Description] [nvarchar](max) null,
    [BOVersion] [int] not null,
    [PUVersion] [int] not null,
    [ReleaseDate] [datetime] not null,
    primary key ([Mix2WinBrandId])
);
IF OBJECT_ID(N'[dbo].[NonFeasibleRemarks]', N'U') IS NULL
create table [dbo].[NonFeasibleRemarks] (
    [ColorId] [int] not null,
    [ProductId] [int] not null,
    [RemarkId] [int] not null,
    [DisplayOrder] [int] null,
    primary key ([ColorId], [ProductId], [RemarkId])
);
IF OBJECT_ID(N'[dbo].[OwnerTypes]', N'U') IS NULL
create table [dbo].[OwnerTypes] (
    [OwnerTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    primary key ([OwnerTypeId])
);
IF OBJECT_ID(N'[dbo].[Products]', N'U') IS NULL
create table [dbo].[Products] (
    [ProductId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [Description] [nvarchar](max) null,
    [BrandId] [int] not null,
    [TintingSystemId] [int] not null,
    [ExcludeForCalculations] [bit] not null,
    [DisplayOrder] [int] null,
    [InShopCalctypeId] [int] null,
    [AlternativeName] [nvarchar](50) null,
    [DateCreated] [datetime] not null,
    [DateExpire] [datetime] null,
    [BinderClassification] [nvarchar](50) null,
    [SDSDescription] [nvarchar](255) null,
    [TDSDescription] [nvarchar](255) null,
    primary key ([ProductId])
);
IF OBJECT_ID(N'[dbo].[ProductBasepaints]', N'U') IS NULL
create table [dbo].[ProductBasepaints] (
    [ProductBasepaintId] [int] not null,
    [ProductId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [Density] [float] null,
    [MinColorantPct] [float] null,
    [MaxColorantPct] [float] null,
    [BasepaintPct] [float] null,
    [PriceLevel] [int] null,
    [DispenseSpeedTypeId] [int] null,
    [SAP-SEFI] [int] null,
    [MinLrv] [float] null,
    [MinChroma] [float] null,
    [MaxColorantsPerRecipe] [int] null,
    [Penalty] [float] null,
    primary key ([ProductBasepaintId])
);
IF OBJECT_ID(N'[dbo].[ProductBasepaintCansizes]', N'U') IS NULL
create table [dbo].[ProductBasepaintCansizes] (
    [ProductBasepaintId] [int] not null,
    [CansizeId] [int] not null,
    [Barcode] [nvarchar](50) null,
    [Punch] [bit] not null,
    [Height] [int] null,
    [AlternativeHeight] [int] null,
    [Weight] [float] null,
    [SAP-ArticleID] [nvarchar](50) null,
    primary key ([ProductBasepaintId], [CansizeId])
);
IF OBJECT_ID(N'[dbo].[ProductBasepaintConstraints]', N'U') IS NULL
create table [dbo].[ProductBasepaintConstraints] (
    [ProductBasepaintId] [int] not null,
    [ProductId] [int] not null,
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [MinColorantPct] [float] null,
    [MaxColorantPct] [float] null,
    primary key ([ProductBasepaintId], [ProductId], [TintingSystemId], [ColorantId])
);
IF OBJECT_ID(N'[dbo].[ProductBasepaintKS]', N'U') IS NULL
create table [dbo].[ProductBasepaintKS] (
    [ProductBasepaintId] [int] not null,
    [CriteriaSetId] [int] null,
    [SaundersonK1] [float] not null,
    [SaundersonK2] [float] not null,
    [SaundersonAlpha] [float] not null,
    [GlossCorrection] [float] null,
    [Gloss2014Units] [float] null,
    [WetFilmThickness] [float] null,
    [K400] [float] not null,
    [K420] [float] not null,
    [K440] [float] not null,
    [K460] [float] not null,
    [K480] [float] not null,
    [K500] [float] not null,
    [K520] [float] not null,
    [K540] [float] not null,
    [K560] [float] not null,
    [K580] [float] not null,
    [K600] [float] not null,
    [K620] [float] not null,
    [K640] [float] not null,
    [K660] [float] not null,
    [K680] [float] not null,
    [K700] [float] not null,
    [S400] [float] not null,
    [S420] [float] not null,
    [S440] [float] not null,
    [S460] [float] not null,
    [S480] [float] not null,
    [S500] [float] not null,
    [S520] [float] not null,
    [S540] [float] not null,
    [S560] [float] not null,
    [S580] [float] not null,
    [S600] [float] not null,
    [S620] [float] not null,
    [S640] [float] not null,
    [S660] [float] not null,
    [S680] [float] not null,
    [S700] [float] not null,
    [Light400] [float] not null,
    [Light420] [float] not null,
    [Light440] [float] not null,
    [Light460] [float] not null,
    [Light480] [float] not null,
    [Light500] [float] not null,
    [Light520] [float] not null,
    [Light540] [float] not null,
    [Light560] [float] not null,
    [Light580] [float] not null,
    [Light600] [float] not null,
    [Light620] [float] not null,
    [Light640] [float] not null,
    [Light660] [float] not null,
    [Light680] [float] not null,
    [Light700] [float] not null,
    [Dark400] [float] not null,
    [Dark420] [float] not null,
    [Dark440] [float] not null,
    [Dark460] [float] not null,
    [Dark480] [float] not null,
    [Dark500] [float] not null,
    [Dark520] [float] not null,
    [Dark540] [float] not null,
    [Dark560] [float] not null,
    [Dark580] [float] not null,
    [Dark600] [float] not null,
    [Dark620] [float] not null,
    [Dark640] [float] not null,
    [Dark660] [float] not null,
    [Dark680] [float] not null,
    [Dark700] [float] not null,
    [AbsS400] [float] not null,
    [AbsS420] [float] not null,
    [AbsS440] [float] not null,
    [AbsS460] [float] not null,
    [AbsS480] [float] not null,
    [AbsS500] [float] not null,
    [AbsS520] [float] not null,
    [AbsS540] [float] not null,
    [AbsS560] [float] not null,
    [AbsS580] [float] not null,
    [AbsS600] [float] not null,
    [AbsS620] [float] not null,
    [AbsS640] [float] not null,
    [AbsS660] [float] not null,
    [AbsS680] [float] not null,
    [AbsS700] [float] not null,
    primary key ([ProductBasepaintId])
);
IF OBJECT_ID(N'[dbo].[ProductBasepaintMultiKS]', N'U') IS NULL
create table [dbo].[ProductBasepaintMultiKS] (
    [ProductBasepaintId] [int] not null,
    [SpectroTypeId] [int] not null,
    [ReflectionType] [int] not null,
    [CriteriaSetId] [int] null,
    [Data] [xml] not null,
    primary key ([ProductBasepaintId], [SpectroTypeId], [ReflectionType])
);
IF OBJECT_ID(N'[dbo].[ProductColorants]', N'U') IS NULL
create table [dbo].[ProductColorants] (
    [ProductId] [int] not null,
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [Penalty] [float] null,
    primary key ([ProductId], [TintingSystemId], [ColorantId])
);
IF OBJECT_ID(N'[dbo].[ProductColorantConstraints]', N'U') IS NULL
create table [dbo].[ProductColorantConstraints] (
    [ProductBasepaintId] [int] not null,
    [ProductId] [int] not null,
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [ColorantSetId] [int] not null,
    primary key ([ProductBasepaintId], [ProductId], [TintingSystemId], [ColorantId], [ColorantSetId])
);
IF OBJECT_ID(N'[dbo].[ProductColorantKS]', N'U') IS NULL
create table [dbo].[ProductColorantKS] (
    [ProductId] [int] not null,
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [ProductBasepaintId] [int] not null,
    [K400] [float] not null,
    [K420] [float] not null,
    [K440] [float] not null,
    [K460] [float] not null,
    [K480] [float] not null,
    [K500] [float] not null,
    [K520] [float] not null,
    [K540] [float] not null,
    [K560] [float] not null,
    [K580] [float] not null,
    [K600] [float] not null,
    [K620] [float] not null,
    [K640] [float] not null,
    [K660] [float] not null,
    [K680] [float] not null,
    [K700] [float] not null,
    [S400] [float] not null,
    [S420] [float] not null,
    [S440] [float] not null,
    [S460] [float] not null,
    [S480] [float] not null,
    [S500] [float] not null,
    [S520] [float] not null,
    [S540] [float] not null,
    [S560] [float] not null,
    [S580] [float] not null,
    [S600] [float] not null,
    [S620] [float] not null,
    [S640] [float] not null,
    [S660] [float] not null,
    [S680] [float] not null,
    [S700] [float] not null,
    primary key ([ProductId], [TintingSystemId], [ColorantId], [ProductBasepaintId])
);
IF OBJECT_ID(N'[dbo].[ProductColorantMultiKS]', N'U') IS NULL
create table [dbo].[ProductColorantMultiKS] (
    [ProductId] [int] not null,
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [ProductBasepaintId] [int] not null,
    [SpectroTypeId] [int] not null,
    [ReflectionType] [int] not null,
    [Data] [xml] not null,
    primary key ([ProductId], [TintingSystemId], [ColorantId], [ProductBasepaintId], [SpectroTypeId], [ReflectionType])
);
IF OBJECT_ID(N'[dbo].[ProductColorCollections]', N'U') IS NULL
create table [dbo].[ProductColorCollections] (
    [ProductId] [int] not null,
    [ColorCollectionId] [int] not null,
    primary key ([ProductId], [ColorCollectionId])
);
IF OBJECT_ID(N'[dbo].[ProductProductSpecifications]', N'U') IS NULL
create table [dbo].[ProductProductSpecifications] (
    [ProductId] [int] not null,
    [ProductSpecificationId] [int] not null,
    primary key ([ProductId], [ProductSpecificationId])
);
IF OBJECT_ID(N'[dbo].[ProductRemarks]', N'U') IS NULL
create table [dbo].[ProductRemarks] (
    [ProductId] [int] not null,
    [RemarkId] [int] not null,
    primary key ([ProductId], [RemarkId])
);
IF OBJECT_ID(N'[dbo].[ProductSpecifications]', N'U') IS NULL
create table [dbo].[ProductSpecifications] (
    [ProductSpecificationId] [int] not null,
    [ProductSpecificationTypeId] [int] not null,
    primary key ([ProductSpecificationId])
);
IF OBJECT_ID(N'[dbo].[ProductSpecificationNames]', N'U') IS NULL
create table [dbo].[ProductSpecificationNames] (
    [ProductSpecificationId] [int] not null,
    [LanguageId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [Description] [nvarchar](max) null,
    primary key ([ProductSpecificationId], [LanguageId])
);
IF OBJECT_ID(N'[dbo].[ProductSpecificationTypes]', N'U') IS NULL
create table [dbo].[ProductSpecificationTypes] (
    [ProductSpecificationTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [DisplayOrder] [int] not null,
    primary key ([ProductSpecificationTypeId])
);
IF OBJECT_ID(N'[dbo].[ReadymixUndercoats]', N'U') IS NULL
create table [dbo].[ReadymixUndercoats] (
    [ReadymixUndercoatId] [int] not null,
    primary key ([ReadymixUndercoatId])
);
IF OBJECT_ID(N'[dbo].[ReadymixUndercoatNames]', N'U') IS NULL
create table [dbo].[ReadymixUndercoatNames] (
    [ReadymixUndercoatId] [int] not null,
    [LanguageId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    primary key ([ReadymixUndercoatId], [LanguageId])
);
IF OBJECT_ID(N'[dbo].[Recipes]', N'U') IS NULL
create table [dbo].[Recipes] (
    [RecipeId] [int] not null,
    [ProductBasepaintId] [int] not null,
    [ColorId] [int] not null,
    [TintingSystemId] [int] not null,
    [CansizeId] [int] not null,
    [ReadymixUndercoatId] [int] null,
    [Description] [nvarchar](max) null,
    [DateCreated] [datetime] not null,
    [Laboratory] [nvarchar](255) null,
    [PriceLevel] [int] null,
    [PigmentClassification] [nvarchar](100) null,
    [LargoRecipeID] [nvarchar](50) null,
    primary key ([RecipeId], [ProductBasepaintId])
);
IF OBJECT_ID(N'[dbo].[RecipeColorants]', N'U') IS NULL
create table [dbo].[RecipeColorants] (
    [RecipeId] [int] not null,
    [ProductBasepaintId] [int] not null,
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [Volume] [float] not null,
    [StepId] [int] not null,
    primary key ([RecipeId], [ProductBasepaintId], [TintingSystemId], [ColorantId])
);
IF OBJECT_ID(N'[dbo].[RecipeRemarks]', N'U') IS NULL
create table [dbo].[RecipeRemarks] (
    [RecipeId] [int] not null,
    [ProductBasepaintId] [int] not null,
    [RemarkId] [int] not null,
    [DisplayOrder] [int] null,
    primary key ([RecipeId], [ProductBasepaintId], [RemarkId])
);
IF OBJECT_ID(N'[dbo].[Reflectances]', N'U') IS NULL
create table [dbo].[Reflectances] (
    [ReflectanceId] [int] not null,
    [Acc] [nvarchar](50) not null,
    [CieL] [float] not null,
    [Ciea] [float] not null,
    [Cieb] [float] not null,
    [Rgb] [nvarchar](6) not null,
    [Gloss_DataColor] [float] null,
    [Gloss2014] [float] null,
    [Data] [xml] not null,
    primary key ([ReflectanceId])
);
IF OBJECT_ID(N'[dbo].[RelatedProductColors]', N'U') IS NULL
create table [dbo].[RelatedProductColors] (
    [Id] [int] not null,
    [ProductId] [int] not null,
    [ColorId] [int] not null,
    [RecipeId] [int] null,
    [ProductBasepaintId] [int] null,
    [RelatedProductId] [int] not null,
    [RelatedColorCollectionColorId] [int] not null,
    [RelatedRecipeId] [int] null,
    [RelatedProductBasepaintId] [int] null,
    primary key ([Id])
);
IF OBJECT_ID(N'[dbo].[Remarks]', N'U') IS NULL
create table [dbo].[Remarks] (
    [RemarkId] [int] not null,
    [GlobalId] [int] not null,
    primary key ([RemarkId])
);
IF OBJECT_ID(N'[dbo].[RemarkNames]', N'U') IS NULL
create table [dbo].[RemarkNames] (
    [RemarkId] [int] not null,
    [LanguageId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [Description] [nvarchar](max) null,
    primary key ([RemarkId], [LanguageId])
);
IF OBJECT_ID(N'[dbo].[Shotsizes]', N'U') IS NULL
create table [dbo].[Shotsizes] (
    [ShotsizeId] [int] not null identity,
    [Name] [nvarchar](max) null,
    [ShortName] [nvarchar](max) null,
    [Amount] [float] not null,
    [UnitId] [int] not null,
    primary key ([ShotsizeId])
);
IF OBJECT_ID(N'[dbo].[SpectroTypes]', N'U') IS NULL
create table [dbo].[SpectroTypes] (
    [SpectroTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [SubstrateId] [int] null,
    primary key ([SpectroTypeId])
);
IF OBJECT_ID(N'[dbo].[Substrates]', N'U') IS NULL
create table [dbo].[Substrates] (
    [SubstrateId] [int] not null,
    [ReflectanceId] [int] null,
    [Name] [nvarchar](255) not null,
    primary key ([SubstrateId])
);
IF OBJECT_ID(N'[dbo].[TintingSystems]', N'U') IS NULL
create table [dbo].[TintingSystems] (
    [TintingSystemId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    [UnitId] [int] not null,
    [ShotsizeId] [int] not null,
    [CriteriaSetId] [int] null,
    primary key ([TintingSystemId])
);
IF OBJECT_ID(N'[dbo].[TintingSystemCansizes]', N'U') IS NULL
create table [dbo].[TintingSystemCansizes] (
    [TintingSystemId] [int] not null,
    [CansizeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    primary key ([TintingSystemId], [CansizeId])
);
IF OBJECT_ID(N'[dbo].[TintingSystemColorants]', N'U') IS NULL
create table [dbo].[TintingSystemColorants] (
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [DoNotDispense] [bit] not null,
    primary key ([TintingSystemId], [ColorantId])
);
IF OBJECT_ID(N'[dbo].[TintingSystemSpectroTypes]', N'U') IS NULL
create table [dbo].[TintingSystemSpectroTypes] (
    [TintingSystemId] [int] not null,
    [SpectroTypeId] [int] not null,
    [DisplayOrder] [int] null,
    primary key ([TintingSystemId], [SpectroTypeId])
);
IF OBJECT_ID(N'[dbo].[Units]', N'U') IS NULL
create table [dbo].[Units] (
    [UnitId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    [DisplayOrder] [int] not null,
    [IsVolume] [bit] not null,
    [ConversionFactor] [float] not null,
    primary key ([UnitId])
);
IF OBJECT_ID(N'[dbo].[Brand_BrandCansizes]', N'F') IS NULL
alter table [dbo].[BrandCansizes] add constraint [Brand_BrandCansizes] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]);
IF OBJECT_ID(N'[dbo].[Brand_BrandColorants]', N'F') IS NULL
alter table [dbo].[BrandColorants] add constraint [Brand_BrandColorants] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]);
IF OBJECT_ID(N'[dbo].[Brand_BrandColorCollections]', N'F') IS NULL
alter table [dbo].[BrandColorCollections] add constraint [Brand_BrandColorCollections] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]);
IF OBJECT_ID(N'[dbo].[Brand_BrandLanguages]', N'F') IS NULL
alter table [dbo].[BrandLanguages] add constraint [Brand_BrandLanguages] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]);
IF OBJECT_ID(N'[dbo].[Brand_Products]', N'F') IS NULL
alter table [dbo].[Products] add constraint [Brand_Products] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]);
IF OBJECT_ID(N'[dbo].[Brand_Remarks_Source]', N'F') IS NULL
alter table [dbo].[BrandRemarks] add constraint [Brand_Remarks_Source] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Brand_Remarks_Target]', N'F') IS NULL
alter table [dbo].[BrandRemarks] add constraint [Brand_Remarks_Target] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Cansize_BrandCansizes]', N'F') IS NULL
alter table [dbo].[BrandCansizes] add constraint [Cansize_BrandCansizes] foreign key ([CansizeId]) references [dbo].[Cansizes]([CansizeId]);
IF OBJECT_ID(N'[dbo].[Cansize_ProductBasepaintCansizes]', N'F') IS NULL
alter table [dbo].[ProductBasepaintCansizes] add constraint [Cansize_ProductBasepaintCansizes] foreign key ([CansizeId]) references [dbo].[Cansizes]([CansizeId]);
IF OBJECT_ID(N'[dbo].[Cansize_TintingSystemCansizes]', N'F') IS NULL
alter table [dbo].[TintingSystemCansizes] add constraint [Cansize_TintingSystemCansizes] foreign key ([CansizeId]) references [dbo].[Cansizes]([CansizeId]);
IF OBJECT_ID(N'[dbo].[Color_ColorCollectionColors]', N'F') IS NULL
alter table [dbo].[ColorCollectionColors] add constraint [Color_ColorCollectionColors] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]);
IF OBJECT_ID(N'[dbo].[Color_ColorProductAvailability]', N'F') IS NULL
alter table [dbo].[ColorProductAvailability] add constraint [Color_ColorProductAvailability] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]);
IF OBJECT_ID(N'[dbo].[Color_ColorReflectances]', N'F') IS NULL
alter table [dbo].[ColorReflectances] add constraint [Color_ColorReflectances] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]);
IF OBJECT_ID(N'[dbo].[Color_OwnerType]', N'F') IS NULL
alter table [dbo].[Colors] add constraint [Color_OwnerType] foreign key ([OwnerTypeId]) references [dbo].[OwnerTypes]([OwnerTypeId]);
IF OBJECT_ID(N'[dbo].[Color_Recipes]', N'F') IS NULL
alter table [dbo].[Recipes] add constraint [Color_Recipes] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]);
IF OBJECT_ID(N'[dbo].[Color_RelatedProductColors]', N'F') IS NULL
alter table [dbo].[RelatedProductColors] add constraint [Color_RelatedProductColors] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]);
IF OBJECT_ID(N'[dbo].[Color_Remarks_Source]', N'F') IS NULL
alter table [dbo].[ColorRemarks] add constraint [Color_Remarks_Source] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Color_Remarks_Target]', N'F') IS NULL
alter table [dbo].[ColorRemarks] add constraint [Color_Remarks_Target] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Colorant_BrandColorants]', N'F') IS NULL
alter table [dbo].[BrandColorants] add constraint [Colorant_BrandColorants] foreign key ([ColorantId]) references [dbo].[Colorants]([ColorantId]);
IF OBJECT_ID(N'[dbo].[Colorant_TintingSystemColorants]', N'F') IS NULL
alter table [dbo].[TintingSystemColorants] add constraint [Colorant_TintingSystemColorants] foreign key ([ColorantId]) references [dbo].[Colorants]([ColorantId]);
IF OBJECT_ID(N'[dbo].[ColorClass_ColorClassNames]', N'F') IS NULL
alter table [dbo].[ColorClassNames] add constraint [ColorClass_ColorClassNames] foreign key ([ColorClassId]) references [dbo].[ColorClasses]([ColorClassId]);
IF OBJECT_ID(N'[dbo].[ColorClassType_ColorClasses]', N'F') IS NULL
alter table [dbo].[ColorClasses] add constraint [ColorClassType_ColorClasses] foreign key ([ColorClassTypeId]) references [dbo].[ColorClassTypes]([ColorClassTypeId]);
IF OBJECT_ID(N'[dbo].[ColorCollection_BrandColorCollections]', N'F') IS NULL
alter table [dbo].[BrandColorCollections] add constraint [ColorCollection_BrandColorCollections] foreign key ([ColorCollectionId]) references [dbo].[ColorCollections]([ColorCollectionId]);
IF OBJECT_ID(N'[dbo].[ColorCollection_ColorCollectionColors]', N'F') IS NULL
alter table [dbo].[ColorCollectionColors] add constraint [ColorCollection_ColorCollectionColors] foreign key ([ColorCollectionId]) references [dbo].[ColorCollections]([ColorCollectionId]);
IF OBJECT_ID(N'[dbo].[ColorCollection_CompositeColorCollections]', N'F') IS NULL
alter table [dbo].[CompositeColorCollections] add constraint [ColorCollection_CompositeColorCollections] foreign key ([ColorCollectionId]) references [dbo].[ColorCollections]([ColorCollectionId]);
IF OBJECT_ID(N'[dbo].[ColorCollection_CompositeColorCollections1]', N'F') IS NULL
alter table [dbo].[CompositeColorCollections] add constraint [ColorCollection_CompositeColorCollections1] foreign key ([ComponentId]) references [dbo].[ColorCollections]([ColorCollectionId]);
IF OBJECT_ID(N'[dbo].[ColorCollection_ProductColorCollections]', N'F') IS NULL
alter table [dbo].[ProductColorCollections] add constraint [ColorCollection_ProductColorCollections] foreign key ([ColorCollectionId]) references [dbo].[ColorCollections]([ColorCollectionId]);
IF OBJECT_ID(N'[dbo].[ColorCollectionColor_ColorClasses_Source]', N'F') IS NULL
alter table [dbo].[ColorCollectionColorColorClasses] add constraint [ColorCollectionColor_ColorClasses_Source] foreign key ([ColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[ColorCollectionColor_ColorClasses_Target]', N'F') IS NULL
alter table [dbo].[ColorCollectionColorColorClasses] add constraint [ColorCollectionColor_ColorClasses_Target] foreign key ([ColorClassId]) references [dbo].[ColorClasses]([ColorClassId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[ColorCollectionColor_ColorCollectionColorNames]', N'F') IS NULL
alter table [dbo].[ColorCollectionColorNames] add constraint [ColorCollectionColor_ColorCollectionColorNames] foreign key ([ColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]);
IF OBJECT_ID(N'[dbo].[ColorCollectionColor_ColorSchemes]', N'F') IS NULL
alter table [dbo].[ColorSchemes] add constraint [ColorCollectionColor_ColorSchemes] foreign key ([ColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[ColorCollectionColor_RelatedProductColors]', N'F') IS NULL
alter table [dbo].[RelatedProductColors] add constraint [ColorCollectionColor_RelatedProductColors] foreign key ([RelatedColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]);
IF OBJECT_ID(N'[dbo].[ColorCollectionColorRemark_Remark]', N'F') IS NULL
alter table [dbo].[ColorCollectionColorRemarks] add constraint [ColorCollectionColorRemark_Remark] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[ColorNameType_ColorCollectionColorNames]', N'F') IS NULL
alter table [dbo].[ColorCollectionColorNames] add constraint [ColorNameType_ColorCollectionColorNames] foreign key ([ColorNameTypeId]) references [dbo].[ColorNameTypes]([ColorNameTypeId]);
IF OBJECT_ID(N'[dbo].[ColorScheme_ColorSchemeType]', N'F') IS NULL
alter table [dbo].[ColorSchemes] add constraint [ColorScheme_ColorSchemeType] foreign key ([ColorSchemeTypeId]) references [dbo].[ColorSchemeTypes]([ColorSchemeTypeId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[ColorScheme_RelatedColorCollectionColor]', N'F') IS NULL
alter table [dbo].[ColorSchemes] add constraint [ColorScheme_RelatedColorCollectionColor] foreign key ([RelatedColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]);
IF OBJECT_ID(N'[dbo].[CriteriaSet_TintingSystems]', N'F') IS NULL
alter table [dbo].[TintingSystems] add constraint [CriteriaSet_TintingSystems] foreign key ([CriteriaSetId]) references [dbo].[CriteriaSets]([CriteriaSetId]);
IF OBJECT_ID(N'[dbo].[DispenseSpeedType_ProductBasepaints]', N'F') IS NULL
alter table [dbo].[ProductBasepaints] add constraint [DispenseSpeedType_ProductBasepaints] foreign key ([DispenseSpeedTypeId]) references [dbo].[DispenseSpeedTypes]([DispenseSpeedTypeId]);
IF OBJECT_ID(N'[dbo].[InShopCalctype_BrandColorCollections]', N'F') IS NULL
alter table [dbo].[BrandColorCollections] add constraint [InShopCalctype_BrandColorCollections] foreign key ([InShopCalctypeId]) references [dbo].[InShopCalctypes]([InShopCalctypeId]);
IF OBJECT_ID(N'[dbo].[InShopCalctype_Brands]', N'F') IS NULL
alter table [dbo].[Brands] add constraint [InShopCalctype_Brands] foreign key ([InShopCalctypeId]) references [dbo].[InShopCalctypes]([InShopCalctypeId]);
IF OBJECT_ID(N'[dbo].[InShopCalctype_Products]', N'F') IS NULL
alter table [dbo].[Products] add constraint [InShopCalctype_Products] foreign key ([InShopCalctypeId]) references [dbo].[InShopCalctypes]([InShopCalctypeId]);
IF OBJECT_ID(N'[dbo].[NonFeasibleRemark_Color]', N'F') IS NULL
alter table [dbo].[NonFeasibleRemarks] add constraint [NonFeasibleRemark_Color] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[NonFeasibleRemark_Product]', N'F') IS NULL
alter table [dbo].[NonFeasibleRemarks] add constraint [NonFeasibleRemark_Product] foreign key ([ProductId]) references [dbo].[Products]([ProductId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[NonFeasibleRemark_Remark]', N'F') IS NULL
alter table [dbo].[NonFeasibleRemarks] add constraint [NonFeasibleRemark_Remark] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Product_ColorProductAvailabilities]', N'F') IS NULL
alter table [dbo].[ColorProductAvailability] add constraint [Product_ColorProductAvailabilities] foreign key ([ProductId]) references [dbo].[Products]([ProductId]);
IF OBJECT_ID(N'[dbo].[Product_ProductBasepaints]', N'F') IS NULL
alter table [dbo].[ProductBasepaints] add constraint [Product_ProductBasepaints] foreign key ([ProductId]) references [dbo].[Products]([ProductId]);
IF OBJECT_ID(N'[dbo].[Product_ProductColorants]', N'F') IS NULL
alter table [dbo].[ProductColorants] add constraint [Product_ProductColorants] foreign key ([ProductId]) references [dbo].[Products]([ProductId]);
IF OBJECT_ID(N'[dbo].[Product_ProductColorCollections]', N'F') IS NULL
alter table [dbo].[ProductColorCollections] add constraint [Product_ProductColorCollections] foreign key ([ProductId]) references [dbo].[Products]([ProductId]);
IF OBJECT_ID(N'[dbo].[Product_ProductSpecifications_Source]', N'F') IS NULL
alter table [dbo].[ProductProductSpecifications] add constraint [Product_ProductSpecifications_Source] foreign key ([ProductId]) references [dbo].[Products]([ProductId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Product_ProductSpecifications_Target]', N'F') IS NULL
alter table [dbo].[ProductProductSpecifications] add constraint [Product_ProductSpecifications_Target] foreign key ([ProductSpecificationId]) references [dbo].[ProductSpecifications]([ProductSpecificationId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Product_RelatedProductColors]', N'F') IS NULL
alter table [dbo].[RelatedProductColors] add constraint [Product_RelatedProductColors] foreign key ([ProductId]) references [dbo].[Products]([ProductId]);
IF OBJECT_ID(N'[dbo].[Product_RelatedProductColors1]', N'F') IS NULL
alter table [dbo].[RelatedProductColors] add constraint [Product_RelatedProductColors1] foreign key ([RelatedProductId]) references [dbo].[Products]([ProductId]);
IF OBJECT_ID(N'[dbo].[Product_Remarks_Source]', N'F') IS NULL
alter table [dbo].[ProductRemarks] add constraint [Product_Remarks_Source] foreign key ([ProductId]) references [dbo].[Products]([ProductId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Product_Remarks_Target]', N'F') IS NULL
alter table [dbo].[ProductRemarks] add constraint [Product_Remarks_Target] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[ProductBasepaint_ProductBasepaintCansizes]', N'F') IS NULL
alter table [dbo].[ProductBasepaintCansizes] add constraint [ProductBasepaint_ProductBasepaintCansizes] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
IF OBJECT_ID(N'[dbo].[ProductBasepaint_ProductBasepaintConstraints]', N'F') IS NULL
alter table [dbo].[ProductBasepaintConstraints] add constraint [ProductBasepaint_ProductBasepaintConstraints] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
IF OBJECT_ID(N'[dbo].[ProductBasepaint_ProductBasepaintKS]', N'F') IS NULL
alter table [dbo].[ProductBasepaintKS] add constraint [ProductBasepaint_ProductBasepaintKS] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
IF OBJECT_ID(N'[dbo].[ProductBasepaint_ProductBasepaintMultiKS]', N'F') IS NULL
alter table [dbo].[ProductBasepaintMultiKS] add constraint [ProductBasepaint_ProductBasepaintMultiKS] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
IF OBJECT_ID(N'[dbo].[ProductBasepaint_ProductColorantConstraints]', N'F') IS NULL
alter table [dbo].[ProductColorantConstraints] add constraint [ProductBasepaint_ProductColorantConstraints] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
IF OBJECT_ID(N'[dbo].[ProductBasepaint_ProductColorantKS]', N'F') IS NULL
alter table [dbo].[ProductColorantKS] add constraint [ProductBasepaint_ProductColorantKS] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
IF OBJECT_ID(N'[dbo].[ProductBasepaint_ProductColorantMultiKS]', N'F') IS NULL
alter table [dbo].[ProductColorantMultiKS] add constraint [ProductBasepaint_ProductColorantMultiKS] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
IF OBJECT_ID(N'[dbo].[ProductBasepaint_Recipes]', N'F') IS NULL
alter table [dbo].[Recipes] add constraint [ProductBasepaint_Recipes] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
IF OBJECT_ID(N'[dbo].[ProductBasepaintKS_CriteriaSet]', N'F') IS NULL
alter table [dbo].[ProductBasepaintKS] add constraint [ProductBasepaintKS_CriteriaSet] foreign key ([CriteriaSetId]) references [dbo].[CriteriaSets]([CriteriaSetId]);
IF OBJECT_ID(N'[dbo].[ProductBasepaintMultiKS_CriteriaSet]', N'F') IS NULL
alter table [dbo].[ProductBasepaintMultiKS] add constraint [ProductBasepaintMultiKS_CriteriaSet] foreign key ([CriteriaSetId]) references [dbo].[CriteriaSets]([CriteriaSetId]);
IF OBJECT_ID(N'[dbo].[ProductColorant_ProductBasepaintConstraints]', N'F') IS NULL
alter table [dbo].[ProductBasepaintConstraints] add constraint [ProductColorant_ProductBasepaintConstraints] foreign key ([ProductId], [TintingSystemId], [ColorantId]) references [dbo].[ProductColorants]([ProductId], [TintingSystemId], [ColorantId]);
IF OBJECT_ID(N'[dbo].[ProductColorant_ProductColorantConstraints]', N'F') IS NULL
alter table [dbo].[ProductColorantConstraints] add constraint [ProductColorant_ProductColorantConstraints] foreign key ([ProductId], [TintingSystemId], [ColorantId]) references [dbo].[ProductColorants]([ProductId], [TintingSystemId], [ColorantId]);
IF OBJECT_ID(N'[dbo].[ProductColorant_ProductColorantKS]', N'F') IS NULL
alter table [dbo].[ProductColorantKS] add constraint [ProductColorant_ProductColorantKS] foreign key ([ProductId], [TintingSystemId], [ColorantId]) references [dbo].[ProductColorants]([ProductId], [TintingSystemId], [ColorantId]);
IF OBJECT_ID(N'[dbo].[ProductColorant_ProductColorantMultiKS]', N'F') IS NULL
alter table [dbo].[ProductColorantMultiKS] add constraint [ProductColorant_ProductColorantMultiKS] foreign key ([ProductId], [TintingSystemId], [ColorantId]) references [dbo].[ProductColorants]([ProductId], [TintingSystemId], [ColorantId]);
IF OBJECT_ID(N'[dbo].[ProductSpecification_ProductSpecificationNames]', N'F') IS NULL
alter table [dbo].[ProductSpecificationNames] add constraint [ProductSpecification_ProductSpecificationNames] foreign key ([ProductSpecificationId]) references [dbo].[ProductSpecifications]([ProductSpecificationId]);
IF OBJECT_ID(N'[dbo].[ProductSpecificationType_ProductSpecifications]', N'F') IS NULL
alter table [dbo].[ProductSpecifications] add constraint [ProductSpecificationType_ProductSpecifications] foreign key ([ProductSpecificationTypeId]) references [dbo].[ProductSpecificationTypes]([ProductSpecificationTypeId]);
IF OBJECT_ID(N'[dbo].[ReadymixUndercoat_Recipes]', N'F') IS NULL
alter table [dbo].[Recipes] add constraint [ReadymixUndercoat_Recipes] foreign key ([ReadymixUndercoatId]) references [dbo].[ReadymixUndercoats]([ReadymixUndercoatId]);
IF OBJECT_ID(N'[dbo].[Recipe_Cansize]', N'F') IS NULL
alter table [dbo].[Recipes] add constraint [Recipe_Cansize] foreign key ([CansizeId]) references [dbo].[Cansizes]([CansizeId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Recipe_RecipeColorants]', N'F') IS NULL
alter table [dbo].[RecipeColorants] add constraint [Recipe_RecipeColorants] foreign key ([RecipeId], [ProductBasepaintId]) references [dbo].[Recipes]([RecipeId], [ProductBasepaintId]);
IF OBJECT_ID(N'[dbo].[Recipe_RecipeRemarks]', N'F') IS NULL
alter table [dbo].[RecipeRemarks] add constraint [Recipe_RecipeRemarks] foreign key ([RecipeId], [ProductBasepaintId]) references [dbo].[Recipes]([RecipeId], [ProductBasepaintId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Recipe_RelatedProductColors]', N'F') IS NULL
alter table [dbo].[RelatedProductColors] add constraint [Recipe_RelatedProductColors] foreign key ([RecipeId], [ProductBasepaintId]) references [dbo].[Recipes]([RecipeId], [ProductBasepaintId]);
IF OBJECT_ID(N'[dbo].[Reflectance_ColorReflectances]', N'F') IS NULL
alter table [dbo].[ColorReflectances] add constraint [Reflectance_ColorReflectances] foreign key ([ReflectanceId]) references [dbo].[Reflectances]([ReflectanceId]);
IF OBJECT_ID(N'[dbo].[Remark_RecipeRemarks]', N'F') IS NULL
alter table [dbo].[RecipeRemarks] add constraint [Remark_RecipeRemarks] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]);
IF OBJECT_ID(N'[dbo].[Remark_RemarkNames]', N'F') IS NULL
alter table [dbo].[RemarkNames] add constraint [Remark_RemarkNames] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]);
IF OBJECT_ID(N'[dbo].[Shotsize_Unit]', N'F') IS NULL
alter table [dbo].[Shotsizes] add constraint [Shotsize_Unit] foreign key ([UnitId]) references [dbo].[Units]([UnitId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[SpectroType_ProductBasepaintMultiKS]', N'F') IS NULL
alter table [dbo].[ProductBasepaintMultiKS] add constraint [SpectroType_ProductBasepaintMultiKS] foreign key ([SpectroTypeId]) references [dbo].[SpectroTypes]([SpectroTypeId]);
IF OBJECT_ID(N'[dbo].[SpectroType_ProductColorantMultiKS]', N'F') IS NULL
alter table [dbo].[ProductColorantMultiKS] add constraint [SpectroType_ProductColorantMultiKS] foreign key ([SpectroTypeId]) references [dbo].[SpectroTypes]([SpectroTypeId]);
IF OBJECT_ID(N'[dbo].[Substrate_Reflectance]', N'F') IS NULL
alter table [dbo].[Substrates] add constraint [Substrate_Reflectance] foreign key ([ReflectanceId]) references [dbo].[Reflectances]([ReflectanceId]);
IF OBJECT_ID(N'[dbo].[Substrate_SpectroTypes]', N'F') IS NULL
alter table [dbo].[SpectroTypes] add constraint [Substrate_SpectroTypes] foreign key ([SubstrateId]) references [dbo].[Substrates]([SubstrateId]);
IF OBJECT_ID(N'[dbo].[TintingSystem_ColorReflectances]', N'F') IS NULL
alter table [dbo].[ColorReflectances] add constraint [TintingSystem_ColorReflectances] foreign key ([TintingSystemId]) references [dbo].[TintingSystems]([TintingSystemId]);
IF OBJECT_ID(N'[dbo].[TintingSystem_Products]', N'F') IS NULL
alter table [dbo].[Products] add constraint [TintingSystem_Products] foreign key ([TintingSystemId]) references [dbo].[TintingSystems]([TintingSystemId]);
IF OBJECT_ID(N'[dbo].[TintingSystem_Shotsize]', N'F') IS NULL
alter table [dbo].[TintingSystems] add constraint [TintingSystem_Shotsize] foreign key ([ShotsizeId]) references [dbo].[Shotsizes]([ShotsizeId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[TintingSystem_TintingSystemCansizes]', N'F') IS NULL
alter table [dbo].[TintingSystemCansizes] add constraint [TintingSystem_TintingSystemCansizes] foreign key ([TintingSystemId]) references [dbo].[TintingSystems]([TintingSystemId]);
IF OBJECT_ID(N'[dbo].[TintingSystem_TintingSystemColorants]', N'F') IS NULL
alter table [dbo].[TintingSystemColorants] add constraint [TintingSystem_TintingSystemColorants] foreign key ([TintingSystemId]) references [dbo].[TintingSystems]([TintingSystemId]);
IF OBJECT_ID(N'[dbo].[TintingSystemCansize_Recipes]', N'F') IS NULL
alter table [dbo].[Recipes] add constraint [TintingSystemCansize_Recipes] foreign key ([TintingSystemId], [CansizeId]) references [dbo].[TintingSystemCansizes]([TintingSystemId], [CansizeId]);
IF OBJECT_ID(N'[dbo].[TintingSystemColorant_ProductColorants]', N'F') IS NULL
alter table [dbo].[ProductColorants] add constraint [TintingSystemColorant_ProductColorants] foreign key ([TintingSystemId], [ColorantId]) references [dbo].[TintingSystemColorants]([TintingSystemId], [ColorantId]);
IF OBJECT_ID(N'[dbo].[TintingSystemColorant_RecipeColorants]', N'F') IS NULL
alter table [dbo].[RecipeColorants] add constraint [TintingSystemColorant_RecipeColorants] foreign key ([TintingSystemId], [ColorantId]) references [dbo].[TintingSystemColorants]([TintingSystemId], [ColorantId]);
IF OBJECT_ID(N'[dbo].[TintingSystemSpectroType_SpectroType]', N'F') IS NULL
alter table [dbo].[TintingSystemSpectroTypes] add constraint [TintingSystemSpectroType_SpectroType] foreign key ([SpectroTypeId]) references [dbo].[SpectroTypes]([SpectroTypeId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[TintingSystemSpectroType_TintingSystem]', N'F') IS NULL
alter table [dbo].[TintingSystemSpectroTypes] add constraint [TintingSystemSpectroType_TintingSystem] foreign key ([TintingSystemId]) references [dbo].[TintingSystems]([TintingSystemId]) on delete cascade;
IF OBJECT_ID(N'[dbo].[Unit_Brands]', N'F') IS NULL
alter table [dbo].[Brands] add constraint [Unit_Brands] foreign key ([UnitId]) references [dbo].[Units]([UnitId]);
IF OBJECT_ID(N'[dbo].[Unit_Cansizes]', N'F') IS NULL
alter table [dbo].[Cansizes] add constraint [Unit_Cansizes] foreign key ([UnitId]) references [dbo].[Units]([UnitId]);
IF OBJECT_ID(N'[dbo].[Unit_TintingSystems]', N'F') IS NULL
alter table [dbo].[TintingSystems] add constraint [Unit_TintingSystems] foreign key ([UnitId]) references [dbo].[Units]([UnitId]);
-- The flattened colours: a view over the collection colours, their names per language (type 1 the name, type 2
-- the numbers in display order) and the brands' collections; the colour's other columns come from ColorCollectionColors.
IF OBJECT_ID(N'[dbo].[ViewFlattenedColorCollectionColors]', N'V') IS NULL
EXEC(N'create view [dbo].[ViewFlattenedColorCollectionColors] as
select ccc.[ColorCollectionColorId],
    cn.[Name] as [ColorName], cn.[SearchName] as [ColorNameSearchName],
    n1.[Name] as [ColorNumberOne], n1.[SearchName] as [ColorNumberOneSearchName],
    n2.[Name] as [ColorNumberTwo], n2.[SearchName] as [ColorNumberTwoSearchName],
    l.[LanguageId],
    bcc.[Name] as [BrandColorCollectionName], bcc.[InShopCalctypeId] as [BrandColorCollectionInShopCalcType],
    bcc.[BrandId] as [BrandColorCollectionBrandId], bcc.[ColorCollectionId] as [BrandColorCollectionId]
from [dbo].[ColorCollectionColors] ccc
join [dbo].[BrandColorCollections] bcc on bcc.[ColorCollectionId] = ccc.[ColorCollectionId]
join (select distinct [ColorCollectionColorId], [LanguageId] from [dbo].[ColorCollectionColorNames]) l on l.[ColorCollectionColorId] = ccc.[ColorCollectionColorId]
left join [dbo].[ColorCollectionColorNames] cn on cn.[ColorCollectionColorId] = ccc.[ColorCollectionColorId] and cn.[LanguageId] = l.[LanguageId] and cn.[ColorNameTypeId] = 1
left join [dbo].[ColorCollectionColorNames] n1 on n1.[ColorCollectionColorId] = ccc.[ColorCollectionColorId] and n1.[LanguageId] = l.[LanguageId] and n1.[ColorNameTypeId] = 2 and n1.[DisplayOrder] = 1
left join [dbo].[ColorCollectionColorNames] n2 on n2.[ColorCollectionColorId] = ccc.[ColorCollectionColorId] and n2.[LanguageId] = l.[LanguageId] and n2.[ColorNameTypeId] = 2 and n2.[DisplayOrder] = 2');
