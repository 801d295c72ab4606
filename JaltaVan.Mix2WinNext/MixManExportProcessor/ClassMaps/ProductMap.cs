/*
 * Describes how CsvHelper builds a Product entity from an exported row, matching each property to
 * a bracketed header. Some columns declare defaults so empty cells still load.
 */
using System;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ProductMap : ClassMap<Product>
    {
        public ProductMap()
        {
            Map(m => m.ProductId, true).Name("[ProductID]");
            Map(m => m.Name, true).Name("[Name]");
            Map(m => m.ShortName, true).Name("[ShortName]");
            Map(m => m.Description, true).Name("[Description]");
            // An empty brand or tinting-system id cell becomes -1 instead of stopping the read.
            Map(m => m.BrandId, true).Name("[BrandID]").Default(-1);
            Map(m => m.TintingSystemId, true).Name("[TintingSystemID]").Default(-1);
            Map(m => m.DisplayOrder, true).Name("[DisplayOrder]");
            Map(m => m.InShopCalctypeId, true).Name("[InShopCalcTypeID]");
            Map(m => m.AlternativeName, true).Name("[AlternativeName]");
            // An empty creation date becomes DateTime.MinValue. [DateExpire] below has no default,
            // so it is read as it stands.
            Map(m => m.DateCreated, true).Name("[DateCreated]").Default(DateTime.MinValue);
            Map(m => m.DateExpire, true).Name("[DateExpire]");
            Map(m => m.BinderClassification, true).Name("[BinderClassification]");
            Map(m => m.SDSDescription, true).Name("[SDSDescription]");
            Map(m => m.TDSDescription, true).Name("[TDSDescription]");
        }
    }
}
