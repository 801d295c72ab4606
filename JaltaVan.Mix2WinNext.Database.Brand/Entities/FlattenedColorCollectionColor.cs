/*
 * Extends ColorCollectionColor with flat copies of its names, search names, language and owning
 * brand collection fields. DisplayName joins the color name and the first number.
 * BrandColorCollection rebuilds a detached object from the flat brand fields.
 */
using System;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class FlattenedColorCollectionColor : ColorCollectionColor
    {
        public string ColorName { get; set; }
        public string ColorNameSearchName { get; set; }
        public string ColorNumberOne { get; set; }
        public string ColorNumberOneSearchName { get; set; }
        public string ColorNumberTwo { get; set; }
        public string ColorNumberTwoSearchName { get; set; }
        public int LanguageId { get; set; }
        public string BrandColorCollectionName { get; set; }
        public int? BrandColorCollectionInShopCalcType { get; set; }
        public int BrandColorCollectionBrandId { get; set; }
        public int BrandColorCollectionId { get; set; }
        public string DisplayName
        {
            get
            {
                // When both are non-empty, ColorName is followed by a comma and ColorNumberOne, so
                // Sky and 1234 give Sky, 1234. A non-empty name with an empty number gives the
                // name alone. Otherwise the result is ColorNumberOne, which may itself be null.
                string displayName = ColorName;

                if (!String.IsNullOrEmpty(displayName))
                {
                    if (!String.IsNullOrEmpty(ColorNumberOne))
                    {
                        displayName = displayName + ", " + ColorNumberOne;
                    }
                }
                else
                {
                    displayName = ColorNumberOne;
                }

                return displayName;
            }
        }

        public BrandColorCollection BrandColorCollection
        {
            get
            {
                // A new object is built on every read, so changes made to it are not kept.
                // BrandColorCollectionId becomes ColorCollectionId. Navigation properties stay
                // null except a stub InShopCalctype that carries only the id.
                BrandColorCollection brandColorCollection = new BrandColorCollection()
                {
                    ColorCollectionId = BrandColorCollectionId,
                    BrandId = BrandColorCollectionBrandId,
                    Name = BrandColorCollectionName,
                    InShopCalctypeId = BrandColorCollectionInShopCalcType,
                    InShopCalctype = (BrandColorCollectionInShopCalcType == null) ? 
                                         null : new InShopCalctype() { InShopCalctypeId = (int)BrandColorCollectionInShopCalcType }
                };

                return brandColorCollection;
            }
        }
    }
}
