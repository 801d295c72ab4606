-- Schema of the user database, generated once from its Entity Framework model (ObjectContext.CreateDatabaseScript).
create table [dbo].[Brands] (
    [BrandId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [UnitId] [int] not null,
    [InShopCalctypeId] [int] not null,
    primary key ([BrandId])
);
create table [dbo].[BrandCansizes] (
    [BrandId] [int] not null,
    [CansizeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [DisplayOrder] [int] null,
    primary key ([BrandId], [CansizeId])
);
create table [dbo].[BrandColorants] (
    [BrandId] [int] not null,
    [ColorantId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [Barcode] [nvarchar](50) null,
    [Classification] [nvarchar](50) null,
    primary key ([BrandId], [ColorantId])
);
create table [dbo].[BrandColorCollections] (
    [BrandId] [int] not null,
    [ColorCollectionId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [DisplayOrder] [int] null,
    [InShopCalctypeId] [int] null,
    primary key ([BrandId], [ColorCollectionId])
);
create table [dbo].[BrandLanguages] (
    [BrandId] [int] not null,
    [LanguageId] [int] not null,
    primary key ([BrandId], [LanguageId])
);
create table [dbo].[BrandRemarks] (
    [BrandId] [int] not null,
    [RemarkId] [int] not null,
    primary key ([BrandId], [RemarkId])
);
create table [dbo].[Cansizes] (
    [CansizeId] [int] not null,
    [Contents] [float] not null,
    [UnitId] [int] not null,
    primary key ([CansizeId])
);
create table [dbo].[Colors] (
    [ColorId] [int] not null,
    [IsReadymixColor] [bit] not null,
    [IsGccrColor] [bit] not null,
    [OwnerTypeId] [int] null,
    primary key ([ColorId])
);
create table [dbo].[Colorants] (
    [ColorantId] [int] not null,
    [Density] [float] null,
    [Rgb] [int] not null,
    primary key ([ColorantId])
);
create table [dbo].[ColorClasses] (
    [ColorClassId] [int] not null,
    [ColorClassTypeId] [int] not null,
    primary key ([ColorClassId])
);
create table [dbo].[ColorClassNames] (
    [ColorClassId] [int] not null,
    [LanguageId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    primary key ([ColorClassId], [LanguageId])
);
create table [dbo].[ColorClassTypes] (
    [ColorClassTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [DisplayOrder] [int] not null,
    primary key ([ColorClassTypeId])
);
create table [dbo].[ColorCollections] (
    [ColorCollectionId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    primary key ([ColorCollectionId])
);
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
create table [dbo].[ColorCollectionColorColorClasses] (
    [ColorCollectionColorId] [int] not null,
    [ColorClassId] [int] not null,
    primary key ([ColorCollectionColorId], [ColorClassId])
);
create table [dbo].[ColorCollectionColorComments] (
    [ColorCollectionColorId] [int] not null,
    [Comment] [nvarchar](1024) null,
    primary key ([ColorCollectionColorId])
);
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
create table [dbo].[ColorCollectionColorRecipes] (
    [RecipeId] [int] not null,
    [ProductBasepaintId] [int] not null,
    [ColorCollectionColorId] [int] not null,
    primary key ([RecipeId], [ProductBasepaintId])
);
create table [dbo].[ColorCollectionColorRemarks] (
    [ColorCollectionColorId] [int] not null,
    [RemarkId] [int] not null,
    [DisplayOrder] [int] not null,
    primary key ([ColorCollectionColorId], [RemarkId])
);
create table [dbo].[ColorNameTypes] (
    [ColorNameTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    [DisplayOrder] [int] not null,
    primary key ([ColorNameTypeId])
);
create table [dbo].[ColorProductAvailability] (
    [ColorId] [int] not null,
    [ProductId] [int] not null,
    [Availability] [int] not null,
    primary key ([ColorId], [ProductId])
);
create table [dbo].[ColorReflectances] (
    [ColorId] [int] not null,
    [TintingSystemId] [int] not null,
    [ReflectanceId] [int] not null,
    primary key ([ColorId], [TintingSystemId])
);
create table [dbo].[ColorRemarks] (
    [ColorId] [int] not null,
    [RemarkId] [int] not null,
    primary key ([ColorId], [RemarkId])
);
create table [dbo].[ColorSchemes] (
    [ColorCollectionColorId] [int] not null,
    [ColorSchemeTypeId] [int] not null,
    [RelatedColorCollectionColorId] [int] not null,
    primary key ([ColorCollectionColorId], [ColorSchemeTypeId])
);
create table [dbo].[ColorSchemeTypes] (
    [ColorSchemeTypeId] [int] not null identity,
    [Name] [nvarchar](255) not null,
    primary key ([ColorSchemeTypeId])
);
create table [dbo].[CompositeColorCollections] (
    [ColorCollectionId] [int] not null,
    [ComponentId] [int] not null,
    [DisplayOrder] [int] not null,
    primary key ([ColorCollectionId], [ComponentId])
);
create table [dbo].[CriteriaSets] (
    [CriteriaSetId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [Data] [xml] not null,
    primary key ([CriteriaSetId])
);
create table [dbo].[Customers] (
    [CustomerId] [int] not null identity,
    [Name] [nvarchar](255) null,
    [OfficialName] [nvarchar](50) null,
    [StreetAddress] [nvarchar](50) null,
    [City] [nvarchar](50) null,
    [ZipCode] [nvarchar](50) null,
    [Phone] [nvarchar](50) null,
    [Fax] [nvarchar](50) null,
    [Email] [nvarchar](50) null,
    [Contact] [nvarchar](50) null,
    [Comment] [nvarchar](300) null,
    [Active] [bit] not null,
    [GdprConsent] [datetime] null,
    primary key ([CustomerId])
);
create table [dbo].[CustomerColorCollectionColors] (
    [CustomerId] [int] not null,
    [ColorCollectionColorId] [int] not null,
    [ProductId] [int] not null,
    [ProductBasepaintId] [int] not null,
    primary key ([CustomerId], [ColorCollectionColorId], [ProductId], [ProductBasepaintId])
);
create table [dbo].[DeliveredColorants] (
    [DeliveryId] [int] not null,
    [ColorantId] [int] not null,
    [ColorantName] [nvarchar](50) null,
    [ColorantAmount] [float] not null,
    [ColorantPrice] [float] not null,
    [DoNotDispense] [bit] not null,
    [Rgb] [nvarchar](max) null,
    primary key ([DeliveryId], [ColorantId])
);
create table [dbo].[Deliveries] (
    [DeliveryId] [int] not null identity,
    [DeliveryDate] [datetime] null,
    [BrandId] [int] not null,
    [BrandName] [nvarchar](255) not null,
    [ProductId] [int] not null,
    [ProductName] [nvarchar](255) not null,
    [ProductDisplayName] [nvarchar](255) not null,
    [RecipeId] [int] not null,
    [ColorId] [int] not null,
    [ColorName] [nvarchar](255) null,
    [ColorNumber1] [nvarchar](255) null,
    [ColorNumber2] [nvarchar](255) null,
    [ColorCollectionId] [int] not null,
    [ColorCollectionName] [nvarchar](255) not null,
    [BasepaintId] [int] not null,
    [BasepaintName] [nvarchar](255) not null,
    [BasepaintAmount] [float] not null,
    [NumberOfCans] [smallint] not null,
    [Comment] [nvarchar](255) null,
    [TintingSystemId] [int] not null,
    [CansizeId] [int] not null,
    [RecoveredAndCorrected] [bit] not null,
    [Rgb] [nvarchar](6) null,
    [CieL] [float] not null,
    [Ciea] [float] not null,
    [Cieb] [float] not null,
    [TotalPrice] [float] not null,
    [PriceGroup] [float] not null,
    [TotalColorantsPrice] [float] not null,
    [BasePaintPrice] [float] not null,
    [HandlingCost] [float] not null,
    [VatPercentage] [float] not null,
    [VatTotal] [float] not null,
    [TotalColorantVolume] [float] not null,
    [RecommendPriceTotal] [float] not null,
    [MaximumPriceTotal] [float] not null,
    [TotalColorantCost] [float] not null,
    [TotalVolume] [float] not null,
    [TotalFinancialChargesCost] [float] not null,
    [TotalPurchaseFreightCost] [float] not null,
    [FinancialChargesPercentage] [float] not null,
    [PurchaseFreightPercentage] [float] not null,
    [CanSizeContents] [float] not null,
    [CanSizeName] [nvarchar](max) null,
    [CanSizeUnitConversionFactor] [float] null,
    [CanSizeUnitName] [nvarchar](max) null,
    [ShotSizeName] [nvarchar](max) null,
    [ShotSizeAmount] [float] null,
    [ShotSizeUnitConversionFactor] [float] null,
    [SAPArticleID] [nvarchar](max) null,
    [CurrencySymbol] [nvarchar](max) null,
    primary key ([DeliveryId])
);
create table [dbo].[DeliveryReflectances] (
    [DeliveryId] [int] not null,
    [ReflectanceId] [int] not null,
    primary key ([DeliveryId])
);
create table [dbo].[DeliverySignature] (
    [DeliveryId] [int] not null,
    [UserId] [int] not null,
    primary key ([DeliveryId])
);
create table [dbo].[Dispenses] (
    [DispenseId] [int] not null identity,
    [DispenseDate] [datetime] null,
    primary key ([DispenseId])
);
create table [dbo].[DispensedColorants] (
    [DispenseId] [int] not null,
    [ColorantId] [int] not null,
    [ColorantName] [nvarchar](max) null,
    [ColorantAmount] [float] not null,
    primary key ([DispenseId], [ColorantId])
);
create table [dbo].[DispenseSpeedTypes] (
    [DispenseSpeedTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    [DisplayOrder] [int] not null,
    primary key ([DispenseSpeedTypeId])
);
create table [dbo].[Info] (
    [MarketName] [nvarchar](255) not null,
    primary key ([MarketName])
);
create table [dbo].[InShopCalctypes] (
    [InShopCalctypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    primary key ([InShopCalctypeId])
);
create table [dbo].[Languages] (
    [LanguageId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    primary key ([LanguageId])
);
create table [dbo].[LeftOvers] (
    [DeliveryId] [int] not null,
    [LeftOverId] [int] not null identity,
    [Amount] [float] not null,
    primary key ([DeliveryId])
);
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
create table [dbo].[NonFeasibleRemarks] (
    [ColorId] [int] not null,
    [ProductId] [int] not null,
    [RemarkId] [int] not null,
    [DisplayOrder] [int] null,
    primary key ([ColorId], [ProductId], [RemarkId])
);
create table [dbo].[Orders] (
    [OrderId] [int] not null identity,
    [OrderCode] [nvarchar](50) not null,
    primary key ([OrderId])
);
create table [dbo].[Order_Delivery_Customer] (
    [OrderId] [int] not null,
    [DeliveryId] [int] not null,
    [CustomerId] [int] not null,
    primary key ([OrderId], [DeliveryId], [CustomerId])
);
create table [dbo].[OwnerTypes] (
    [OwnerTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    primary key ([OwnerTypeId])
);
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
create table [dbo].[ProductBasepaintConstraints] (
    [ProductBasepaintId] [int] not null,
    [ProductId] [int] not null,
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [MinColorantPct] [float] null,
    [MaxColorantPct] [float] null,
    primary key ([ProductBasepaintId], [ProductId], [TintingSystemId], [ColorantId])
);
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
create table [dbo].[ProductBasepaintMultiKS] (
    [ProductBasepaintId] [int] not null,
    [SpectroTypeId] [int] not null,
    [ReflectionType] [int] not null,
    [CriteriaSetId] [int] null,
    [Data] [xml] not null,
    primary key ([ProductBasepaintId], [SpectroTypeId], [ReflectionType])
);
create table [dbo].[ProductColorants] (
    [ProductId] [int] not null,
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [Penalty] [float] null,
    primary key ([ProductId], [TintingSystemId], [ColorantId])
);
create table [dbo].[ProductColorantConstraints] (
    [ProductBasepaintId] [int] not null,
    [ProductId] [int] not null,
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [ColorantSetId] [int] not null,
    primary key ([ProductBasepaintId], [ProductId], [TintingSystemId], [ColorantId], [ColorantSetId])
);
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
create table [dbo].[ProductColorCollections] (
    [ProductId] [int] not null,
    [ColorCollectionId] [int] not null,
    primary key ([ProductId], [ColorCollectionId])
);
create table [dbo].[ProductProductSpecifications] (
    [ProductId] [int] not null,
    [ProductSpecificationId] [int] not null,
    primary key ([ProductId], [ProductSpecificationId])
);
create table [dbo].[ProductRemarks] (
    [ProductId] [int] not null,
    [RemarkId] [int] not null,
    primary key ([ProductId], [RemarkId])
);
create table [dbo].[ProductSpecifications] (
    [ProductSpecificationId] [int] not null,
    [ProductSpecificationTypeId] [int] not null,
    primary key ([ProductSpecificationId])
);
create table [dbo].[ProductSpecificationNames] (
    [ProductSpecificationId] [int] not null,
    [LanguageId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [Description] [nvarchar](max) null,
    primary key ([ProductSpecificationId], [LanguageId])
);
create table [dbo].[ProductSpecificationTypes] (
    [ProductSpecificationTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [DisplayOrder] [int] not null,
    primary key ([ProductSpecificationTypeId])
);
create table [dbo].[ReadymixUndercoats] (
    [ReadymixUndercoatId] [int] not null,
    primary key ([ReadymixUndercoatId])
);
create table [dbo].[ReadymixUndercoatNames] (
    [ReadymixUndercoatId] [int] not null,
    [LanguageId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    primary key ([ReadymixUndercoatId], [LanguageId])
);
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
create table [dbo].[RecipeColorants] (
    [RecipeId] [int] not null,
    [ProductBasepaintId] [int] not null,
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [Volume] [float] not null,
    [StepId] [int] not null,
    primary key ([RecipeId], [ProductBasepaintId], [TintingSystemId], [ColorantId])
);
create table [dbo].[RecipeRemarks] (
    [RecipeId] [int] not null,
    [ProductBasepaintId] [int] not null,
    [RemarkId] [int] not null,
    [DisplayOrder] [int] null,
    primary key ([RecipeId], [ProductBasepaintId], [RemarkId])
);
create table [dbo].[Recoverables] (
    [DeliveryId] [int] not null,
    [Id] [int] not null identity,
    [Amount] [int] not null,
    primary key ([DeliveryId])
);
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
create table [dbo].[Remarks] (
    [RemarkId] [int] not null,
    [GlobalId] [int] not null,
    primary key ([RemarkId])
);
create table [dbo].[RemarkNames] (
    [RemarkId] [int] not null,
    [LanguageId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [Description] [nvarchar](max) null,
    primary key ([RemarkId], [LanguageId])
);
create table [dbo].[Shotsizes] (
    [ShotsizeId] [int] not null,
    [Name] [nvarchar](max) null,
    [ShortName] [nvarchar](max) null,
    [Amount] [float] not null,
    [UnitId] [int] not null,
    primary key ([ShotsizeId])
);
create table [dbo].[SpectroTypes] (
    [SpectroTypeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [SubstrateId] [int] null,
    primary key ([SpectroTypeId])
);
create table [dbo].[Substrates] (
    [SubstrateId] [int] not null,
    [ReflectanceId] [int] null,
    [Name] [nvarchar](255) not null,
    primary key ([SubstrateId])
);
create table [dbo].[TintingSystems] (
    [TintingSystemId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    [UnitId] [int] not null,
    [ShotsizeId] [int] not null,
    [CriteriaSetId] [int] null,
    primary key ([TintingSystemId])
);
create table [dbo].[TintingSystemCansizes] (
    [TintingSystemId] [int] not null,
    [CansizeId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    primary key ([TintingSystemId], [CansizeId])
);
create table [dbo].[TintingSystemColorants] (
    [TintingSystemId] [int] not null,
    [ColorantId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) null,
    [DoNotDispense] [bit] not null,
    primary key ([TintingSystemId], [ColorantId])
);
create table [dbo].[TintingSystemSpectroTypes] (
    [TintingSystemId] [int] not null,
    [SpectroTypeId] [int] not null,
    [DisplayOrder] [int] null,
    primary key ([TintingSystemId], [SpectroTypeId])
);
create table [dbo].[Units] (
    [UnitId] [int] not null,
    [Name] [nvarchar](255) not null,
    [ShortName] [nvarchar](50) not null,
    [DisplayOrder] [int] not null,
    [IsVolume] [bit] not null,
    [ConversionFactor] [float] not null,
    primary key ([UnitId])
);
create table [dbo].[Updates] (
    [Id] [int] not null identity,
    [MOId] [int] null,
    [PUId] [int] null,
    [LastTransactionId] [int] null,
    [Remark] [nvarchar](100) null,
    [UpdateDate] [datetime] null,
    [ReleaseDate] [datetime] null,
    primary key ([Id])
);
create table [dbo].[VersionInfo] (
    [Id] [int] not null identity,
    [Version] [nvarchar](50) not null,
    [Date] [datetime] null,
    [Change] [nvarchar](255) null,
    [Signature] [nvarchar](50) null,
    primary key ([Id])
);
alter table [dbo].[BrandCansizes] add constraint [Brand_BrandCansizes] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]);
alter table [dbo].[BrandColorants] add constraint [Brand_BrandColorants] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]);
alter table [dbo].[BrandColorCollections] add constraint [Brand_BrandColorCollections] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]);
alter table [dbo].[BrandLanguages] add constraint [Brand_BrandLanguages] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]);
alter table [dbo].[Products] add constraint [Brand_Products] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]);
alter table [dbo].[BrandRemarks] add constraint [Brand_Remarks_Source] foreign key ([BrandId]) references [dbo].[Brands]([BrandId]) on delete cascade;
alter table [dbo].[BrandRemarks] add constraint [Brand_Remarks_Target] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]) on delete cascade;
alter table [dbo].[BrandCansizes] add constraint [Cansize_BrandCansizes] foreign key ([CansizeId]) references [dbo].[Cansizes]([CansizeId]);
alter table [dbo].[ProductBasepaintCansizes] add constraint [Cansize_ProductBasepaintCansizes] foreign key ([CansizeId]) references [dbo].[Cansizes]([CansizeId]);
alter table [dbo].[TintingSystemCansizes] add constraint [Cansize_TintingSystemCansizes] foreign key ([CansizeId]) references [dbo].[Cansizes]([CansizeId]);
alter table [dbo].[ColorCollectionColors] add constraint [Color_ColorCollectionColors] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]);
alter table [dbo].[ColorProductAvailability] add constraint [Color_ColorProductAvailability] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]);
alter table [dbo].[ColorReflectances] add constraint [Color_ColorReflectances] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]);
alter table [dbo].[Colors] add constraint [Color_OwnerType] foreign key ([OwnerTypeId]) references [dbo].[OwnerTypes]([OwnerTypeId]);
alter table [dbo].[Recipes] add constraint [Color_Recipes] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]);
alter table [dbo].[RelatedProductColors] add constraint [Color_RelatedProductColors] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]);
alter table [dbo].[ColorRemarks] add constraint [Color_Remarks_Source] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]) on delete cascade;
alter table [dbo].[ColorRemarks] add constraint [Color_Remarks_Target] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]) on delete cascade;
alter table [dbo].[BrandColorants] add constraint [Colorant_BrandColorants] foreign key ([ColorantId]) references [dbo].[Colorants]([ColorantId]);
alter table [dbo].[TintingSystemColorants] add constraint [Colorant_TintingSystemColorants] foreign key ([ColorantId]) references [dbo].[Colorants]([ColorantId]);
alter table [dbo].[ColorClassNames] add constraint [ColorClass_ColorClassNames] foreign key ([ColorClassId]) references [dbo].[ColorClasses]([ColorClassId]);
alter table [dbo].[ColorClasses] add constraint [ColorClassType_ColorClasses] foreign key ([ColorClassTypeId]) references [dbo].[ColorClassTypes]([ColorClassTypeId]);
alter table [dbo].[BrandColorCollections] add constraint [ColorCollection_BrandColorCollections] foreign key ([ColorCollectionId]) references [dbo].[ColorCollections]([ColorCollectionId]);
alter table [dbo].[ColorCollectionColors] add constraint [ColorCollection_ColorCollectionColors] foreign key ([ColorCollectionId]) references [dbo].[ColorCollections]([ColorCollectionId]);
alter table [dbo].[CompositeColorCollections] add constraint [ColorCollection_CompositeColorCollections] foreign key ([ColorCollectionId]) references [dbo].[ColorCollections]([ColorCollectionId]);
alter table [dbo].[CompositeColorCollections] add constraint [ColorCollection_CompositeColorCollections1] foreign key ([ComponentId]) references [dbo].[ColorCollections]([ColorCollectionId]);
alter table [dbo].[ProductColorCollections] add constraint [ColorCollection_ProductColorCollections] foreign key ([ColorCollectionId]) references [dbo].[ColorCollections]([ColorCollectionId]);
alter table [dbo].[ColorCollectionColorColorClasses] add constraint [ColorCollectionColor_ColorClasses_Source] foreign key ([ColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]) on delete cascade;
alter table [dbo].[ColorCollectionColorColorClasses] add constraint [ColorCollectionColor_ColorClasses_Target] foreign key ([ColorClassId]) references [dbo].[ColorClasses]([ColorClassId]) on delete cascade;
alter table [dbo].[ColorCollectionColorNames] add constraint [ColorCollectionColor_ColorCollectionColorNames] foreign key ([ColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]);
alter table [dbo].[ColorSchemes] add constraint [ColorCollectionColor_ColorSchemes] foreign key ([ColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]) on delete cascade;
alter table [dbo].[RelatedProductColors] add constraint [ColorCollectionColor_RelatedProductColors] foreign key ([RelatedColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]);
alter table [dbo].[ColorCollectionColorComments] add constraint [ColorCollectionColorComment_ColorCollectionColor] foreign key ([ColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]);
alter table [dbo].[ColorCollectionColorRecipes] add constraint [ColorCollectionColorRecipe_TypeConstraint_From_Recipe_To_ColorCollectionColorRecipes] foreign key ([RecipeId], [ProductBasepaintId]) references [dbo].[Recipes]([RecipeId], [ProductBasepaintId]);
alter table [dbo].[ColorCollectionColorRemarks] add constraint [ColorCollectionColorRemark_Remark] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]) on delete cascade;
alter table [dbo].[ColorCollectionColorNames] add constraint [ColorNameType_ColorCollectionColorNames] foreign key ([ColorNameTypeId]) references [dbo].[ColorNameTypes]([ColorNameTypeId]);
alter table [dbo].[ColorSchemes] add constraint [ColorScheme_ColorSchemeType] foreign key ([ColorSchemeTypeId]) references [dbo].[ColorSchemeTypes]([ColorSchemeTypeId]) on delete cascade;
alter table [dbo].[ColorSchemes] add constraint [ColorScheme_RelatedColorCollectionColor] foreign key ([RelatedColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]);
alter table [dbo].[TintingSystems] add constraint [CriteriaSet_TintingSystems] foreign key ([CriteriaSetId]) references [dbo].[CriteriaSets]([CriteriaSetId]);
alter table [dbo].[CustomerColorCollectionColors] add constraint [Customer_CustomerColorCollectionColors] foreign key ([CustomerId]) references [dbo].[Customers]([CustomerId]);
alter table [dbo].[Order_Delivery_Customer] add constraint [Customer_OrderDeliveryCustomers] foreign key ([CustomerId]) references [dbo].[Customers]([CustomerId]);
alter table [dbo].[CustomerColorCollectionColors] add constraint [CustomerColorCollectionColor_ColorCollectionColor] foreign key ([ColorCollectionColorId]) references [dbo].[ColorCollectionColors]([ColorCollectionColorId]) on delete cascade;
alter table [dbo].[CustomerColorCollectionColors] add constraint [CustomerColorCollectionColor_Product] foreign key ([ProductId]) references [dbo].[Products]([ProductId]) on delete cascade;
alter table [dbo].[CustomerColorCollectionColors] add constraint [CustomerColorCollectionColor_ProductBasepaint] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]) on delete cascade;
alter table [dbo].[Deliveries] add constraint [Delivery_CanSize] foreign key ([CansizeId]) references [dbo].[Cansizes]([CansizeId]) on delete cascade;
alter table [dbo].[DeliveredColorants] add constraint [Delivery_DeliveredColorants] foreign key ([DeliveryId]) references [dbo].[Deliveries]([DeliveryId]);
alter table [dbo].[DeliveryReflectances] add constraint [Delivery_DeliveryReflectance] foreign key ([DeliveryId]) references [dbo].[Deliveries]([DeliveryId]);
alter table [dbo].[DeliverySignature] add constraint [Delivery_DeliverySignature] foreign key ([DeliveryId]) references [dbo].[Deliveries]([DeliveryId]);
alter table [dbo].[LeftOvers] add constraint [Delivery_LeftOver] foreign key ([DeliveryId]) references [dbo].[Deliveries]([DeliveryId]);
alter table [dbo].[Order_Delivery_Customer] add constraint [Delivery_OrderDeliveryCustomer] foreign key ([DeliveryId]) references [dbo].[Deliveries]([DeliveryId]);
alter table [dbo].[Recoverables] add constraint [Delivery_Recoverable] foreign key ([DeliveryId]) references [dbo].[Deliveries]([DeliveryId]);
alter table [dbo].[DeliveryReflectances] add constraint [DeliveryReflectance_Reflectance] foreign key ([ReflectanceId]) references [dbo].[Reflectances]([ReflectanceId]) on delete cascade;
alter table [dbo].[DispensedColorants] add constraint [DispensedColorant_Dispense] foreign key ([DispenseId]) references [dbo].[Dispenses]([DispenseId]) on delete cascade;
alter table [dbo].[ProductBasepaints] add constraint [DispenseSpeedType_ProductBasepaints] foreign key ([DispenseSpeedTypeId]) references [dbo].[DispenseSpeedTypes]([DispenseSpeedTypeId]);
alter table [dbo].[BrandColorCollections] add constraint [InShopCalctype_BrandColorCollections] foreign key ([InShopCalctypeId]) references [dbo].[InShopCalctypes]([InShopCalctypeId]);
alter table [dbo].[Brands] add constraint [InShopCalctype_Brands] foreign key ([InShopCalctypeId]) references [dbo].[InShopCalctypes]([InShopCalctypeId]);
alter table [dbo].[Products] add constraint [InShopCalctype_Products] foreign key ([InShopCalctypeId]) references [dbo].[InShopCalctypes]([InShopCalctypeId]);
alter table [dbo].[NonFeasibleRemarks] add constraint [NonFeasibleRemark_Color] foreign key ([ColorId]) references [dbo].[Colors]([ColorId]) on delete cascade;
alter table [dbo].[NonFeasibleRemarks] add constraint [NonFeasibleRemark_Product] foreign key ([ProductId]) references [dbo].[Products]([ProductId]) on delete cascade;
alter table [dbo].[NonFeasibleRemarks] add constraint [NonFeasibleRemark_Remark] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]) on delete cascade;
alter table [dbo].[Order_Delivery_Customer] add constraint [Order_OrderDeliveryCustomer] foreign key ([OrderId]) references [dbo].[Orders]([OrderId]);
alter table [dbo].[ColorProductAvailability] add constraint [Product_ColorProductAvailabilities] foreign key ([ProductId]) references [dbo].[Products]([ProductId]);
alter table [dbo].[ProductBasepaints] add constraint [Product_ProductBasepaints] foreign key ([ProductId]) references [dbo].[Products]([ProductId]);
alter table [dbo].[ProductColorants] add constraint [Product_ProductColorants] foreign key ([ProductId]) references [dbo].[Products]([ProductId]);
alter table [dbo].[ProductColorCollections] add constraint [Product_ProductColorCollections] foreign key ([ProductId]) references [dbo].[Products]([ProductId]);
alter table [dbo].[ProductProductSpecifications] add constraint [Product_ProductSpecifications_Source] foreign key ([ProductId]) references [dbo].[Products]([ProductId]) on delete cascade;
alter table [dbo].[ProductProductSpecifications] add constraint [Product_ProductSpecifications_Target] foreign key ([ProductSpecificationId]) references [dbo].[ProductSpecifications]([ProductSpecificationId]) on delete cascade;
alter table [dbo].[RelatedProductColors] add constraint [Product_RelatedProductColors] foreign key ([ProductId]) references [dbo].[Products]([ProductId]);
alter table [dbo].[RelatedProductColors] add constraint [Product_RelatedProductColors1] foreign key ([RelatedProductId]) references [dbo].[Products]([ProductId]);
alter table [dbo].[ProductRemarks] add constraint [Product_Remarks_Source] foreign key ([ProductId]) references [dbo].[Products]([ProductId]) on delete cascade;
alter table [dbo].[ProductRemarks] add constraint [Product_Remarks_Target] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]) on delete cascade;
alter table [dbo].[ProductBasepaintCansizes] add constraint [ProductBasepaint_ProductBasepaintCansizes] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
alter table [dbo].[ProductBasepaintConstraints] add constraint [ProductBasepaint_ProductBasepaintConstraints] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
alter table [dbo].[ProductBasepaintKS] add constraint [ProductBasepaint_ProductBasepaintKS] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
alter table [dbo].[ProductBasepaintMultiKS] add constraint [ProductBasepaint_ProductBasepaintMultiKS] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
alter table [dbo].[ProductColorantConstraints] add constraint [ProductBasepaint_ProductColorantConstraints] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
alter table [dbo].[ProductColorantKS] add constraint [ProductBasepaint_ProductColorantKS] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
alter table [dbo].[ProductColorantMultiKS] add constraint [ProductBasepaint_ProductColorantMultiKS] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
alter table [dbo].[Recipes] add constraint [ProductBasepaint_Recipes] foreign key ([ProductBasepaintId]) references [dbo].[ProductBasepaints]([ProductBasepaintId]);
alter table [dbo].[ProductBasepaintKS] add constraint [ProductBasepaintKS_CriteriaSet] foreign key ([CriteriaSetId]) references [dbo].[CriteriaSets]([CriteriaSetId]);
alter table [dbo].[ProductBasepaintMultiKS] add constraint [ProductBasepaintMultiKS_CriteriaSet] foreign key ([CriteriaSetId]) references [dbo].[CriteriaSets]([CriteriaSetId]);
alter table [dbo].[ProductBasepaintConstraints] add constraint [ProductColorant_ProductBasepaintConstraints] foreign key ([ProductId], [TintingSystemId], [ColorantId]) references [dbo].[ProductColorants]([ProductId], [TintingSystemId], [ColorantId]);
alter table [dbo].[ProductColorantConstraints] add constraint [ProductColorant_ProductColorantConstraints] foreign key ([ProductId], [TintingSystemId], [ColorantId]) references [dbo].[ProductColorants]([ProductId], [TintingSystemId], [ColorantId]);
alter table [dbo].[ProductColorantKS] add constraint [ProductColorant_ProductColorantKS] foreign key ([ProductId], [TintingSystemId], [ColorantId]) references [dbo].[ProductColorants]([ProductId], [TintingSystemId], [ColorantId]);
alter table [dbo].[ProductColorantMultiKS] add constraint [ProductColorant_ProductColorantMultiKS] foreign key ([ProductId], [TintingSystemId], [ColorantId]) references [dbo].[ProductColorants]([ProductId], [TintingSystemId], [ColorantId]);
alter table [dbo].[ProductSpecificationNames] add constraint [ProductSpecification_ProductSpecificationNames] foreign key ([ProductSpecificationId]) references [dbo].[ProductSpecifications]([ProductSpecificationId]);
alter table [dbo].[ProductSpecifications] add constraint [ProductSpecificationType_ProductSpecifications] foreign key ([ProductSpecificationTypeId]) references [dbo].[ProductSpecificationTypes]([ProductSpecificationTypeId]);
alter table [dbo].[Recipes] add constraint [ReadymixUndercoat_Recipes] foreign key ([ReadymixUndercoatId]) references [dbo].[ReadymixUndercoats]([ReadymixUndercoatId]);
alter table [dbo].[Recipes] add constraint [Recipe_Cansize] foreign key ([CansizeId]) references [dbo].[Cansizes]([CansizeId]) on delete cascade;
alter table [dbo].[RecipeColorants] add constraint [Recipe_RecipeColorants] foreign key ([RecipeId], [ProductBasepaintId]) references [dbo].[Recipes]([RecipeId], [ProductBasepaintId]);
alter table [dbo].[RecipeRemarks] add constraint [Recipe_RecipeRemarks] foreign key ([RecipeId], [ProductBasepaintId]) references [dbo].[Recipes]([RecipeId], [ProductBasepaintId]) on delete cascade;
alter table [dbo].[RelatedProductColors] add constraint [Recipe_RelatedProductColors] foreign key ([RecipeId], [ProductBasepaintId]) references [dbo].[Recipes]([RecipeId], [ProductBasepaintId]);
alter table [dbo].[ColorReflectances] add constraint [Reflectance_ColorReflectances] foreign key ([ReflectanceId]) references [dbo].[Reflectances]([ReflectanceId]);
alter table [dbo].[RecipeRemarks] add constraint [Remark_RecipeRemarks] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]);
alter table [dbo].[RemarkNames] add constraint [Remark_RemarkNames] foreign key ([RemarkId]) references [dbo].[Remarks]([RemarkId]);
alter table [dbo].[Shotsizes] add constraint [Shotsize_Unit] foreign key ([UnitId]) references [dbo].[Units]([UnitId]) on delete cascade;
alter table [dbo].[ProductBasepaintMultiKS] add constraint [SpectroType_ProductBasepaintMultiKS] foreign key ([SpectroTypeId]) references [dbo].[SpectroTypes]([SpectroTypeId]);
alter table [dbo].[ProductColorantMultiKS] add constraint [SpectroType_ProductColorantMultiKS] foreign key ([SpectroTypeId]) references [dbo].[SpectroTypes]([SpectroTypeId]);
alter table [dbo].[Substrates] add constraint [Substrate_Reflectance] foreign key ([ReflectanceId]) references [dbo].[Reflectances]([ReflectanceId]);
alter table [dbo].[SpectroTypes] add constraint [Substrate_SpectroTypes] foreign key ([SubstrateId]) references [dbo].[Substrates]([SubstrateId]);
alter table [dbo].[ColorReflectances] add constraint [TintingSystem_ColorReflectances] foreign key ([TintingSystemId]) references [dbo].[TintingSystems]([TintingSystemId]);
alter table [dbo].[Products] add constraint [TintingSystem_Products] foreign key ([TintingSystemId]) references [dbo].[TintingSystems]([TintingSystemId]);
alter table [dbo].[TintingSystems] add constraint [TintingSystem_Shotsize] foreign key ([ShotsizeId]) references [dbo].[Shotsizes]([ShotsizeId]) on delete cascade;
alter table [dbo].[TintingSystemCansizes] add constraint [TintingSystem_TintingSystemCansizes] foreign key ([TintingSystemId]) references [dbo].[TintingSystems]([TintingSystemId]);
alter table [dbo].[TintingSystemColorants] add constraint [TintingSystem_TintingSystemColorants] foreign key ([TintingSystemId]) references [dbo].[TintingSystems]([TintingSystemId]);
alter table [dbo].[Recipes] add constraint [TintingSystemCansize_Recipes] foreign key ([TintingSystemId], [CansizeId]) references [dbo].[TintingSystemCansizes]([TintingSystemId], [CansizeId]);
alter table [dbo].[ProductColorants] add constraint [TintingSystemColorant_ProductColorants] foreign key ([TintingSystemId], [ColorantId]) references [dbo].[TintingSystemColorants]([TintingSystemId], [ColorantId]);
alter table [dbo].[RecipeColorants] add constraint [TintingSystemColorant_RecipeColorants] foreign key ([TintingSystemId], [ColorantId]) references [dbo].[TintingSystemColorants]([TintingSystemId], [ColorantId]);
alter table [dbo].[TintingSystemSpectroTypes] add constraint [TintingSystemSpectroType_SpectroType] foreign key ([SpectroTypeId]) references [dbo].[SpectroTypes]([SpectroTypeId]) on delete cascade;
alter table [dbo].[TintingSystemSpectroTypes] add constraint [TintingSystemSpectroType_TintingSystem] foreign key ([TintingSystemId]) references [dbo].[TintingSystems]([TintingSystemId]) on delete cascade;
alter table [dbo].[Brands] add constraint [Unit_Brands] foreign key ([UnitId]) references [dbo].[Units]([UnitId]);
alter table [dbo].[Cansizes] add constraint [Unit_Cansizes] foreign key ([UnitId]) references [dbo].[Units]([UnitId]);
alter table [dbo].[TintingSystems] add constraint [Unit_TintingSystems] foreign key ([UnitId]) references [dbo].[Units]([UnitId]);
-- The flattened colours: a view over the collection colours, their names per language (type 1 the name, type 2
-- the numbers in display order) and the brands' collections; the colour's other columns come from ColorCollectionColors.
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
