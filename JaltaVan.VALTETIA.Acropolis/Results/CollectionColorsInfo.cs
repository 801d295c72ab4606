using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.VALTETIA.Acropolis.Collections;
using JaltaVan.Valviza.ColorCalculations.Interop;

namespace JaltaVan.VALTETIA.Acropolis.Results
{
    using JaltaVan.VALTETIA.Interfaces;

    /// <summary>
    /// Contains the colors of the color collections for a brand and product.
    /// </summary>
    internal class CollectionColorsInfo : JaltaVan.VALTETIA.Interfaces.ICollectionColorsInfo
    {
        /// <summary>
        /// The _ product brand id
        /// </summary>
        private int _brandID;

        /// <summary>
        /// The _ product id
        /// </summary>
        private int _productID;

        /// <summary>
        /// The _ colors
        /// </summary>
        private List<JaltaVan.VALTETIA.Interfaces.IColorCollectionInfo> _colors;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionColorsInfo" /> class.
        /// </summary>
        internal CollectionColorsInfo()
        {
        }

        /// <summary>
        /// Calculates the differences.
        /// </summary>
        /// <param name="weightTableType">Type of the weight table.</param>
        /// <param name="sample">The sample.</param>
        /// <exception cref="ArgumentNullException">Thrown if any parameter is null.</exception>
        public void CalculateDifferences(WeightTableTypes weightTableType, MeasuredSample sample)
        {
            // sample is checked before the list, so a null sample is reported even when the list
            // is also null.
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            // An unassigned list throws here instead of being treated as empty. After Clear() the
            // list is empty, so the loop simply does nothing.
            if (this._colors == null)
            {
                throw new ArgumentNullException("_colors");
            }

            // Every entry is processed with the same weight table and sample. The loop does not
            // add or remove entries.
            foreach (IColorCollectionInfo item in this._colors)
            {
                CollectionColorInfo.CalculateDifferences(item, weightTableType, sample);
            }
        }

        /// <summary>
        /// Removes the distant colors.
        /// </summary>
        /// <param name="dEcmc">The decmc.</param>
        public void RemoveDistantColors(double dEcmc)
        {
            // A null list is silently left alone, unlike CalculateDifferences, which throws.
            if (this._colors != null)
            {
                // The sort only fixes the order of the entries that remain. The removal below
                // works in any order.
                this._colors.Sort(new CollectionColordEcmcComparer());

                // The loop runs backwards so removing entry i does not shift entries not yet
                // visited. Only values strictly above the limit go: with a limit of 1.0, 1.0 stays
                // and 1.01 is removed.
                for (int i = this._colors.Count - 1; i >= 0; i--)
                {
                    if (this._colors[i].dEcmcD6510 > dEcmc)
                    {
                        this._colors.Remove(this._colors[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the doubles from the collection.
        /// </summary>
        internal void RemoveDoubles()
        {
            if (this._colors != null)
            {
                // Each entry is compared only with the last one kept. A duplicate is therefore
                // dropped only where this sort places it directly after an entry with the same
                // text.
                this._colors.Sort(new CollectionColorContentsComparer());
                // A new list is built rather than editing the old one in place. A list obtained
                // earlier through Colors still holds every entry, now in sorted order.
                List<IColorCollectionInfo> colors = new List<IColorCollectionInfo>(this._colors.Count);
                string oldValue = "";
                foreach (IColorCollectionInfo info in this._colors)
                {
                    // The first entry of each run with identical ToString text is kept, and later
                    // ones are skipped.
                    if (info.ToString() != oldValue)
                    {
                        colors.Add(info);
                        oldValue = info.ToString();
                    }
                }

                this._colors = colors;
            }
        }

        /// <summary>
        /// Clears the contents of the current object.
        /// </summary>
        public void Clear()
        {
            // An empty list is installed rather than null, so CalculateDifferences succeeds
            // afterwards and ColorCount returns 0.
            this._colors = new List<IColorCollectionInfo>();
            this._productID = 0;
            this._brandID = 0;
        }

        /// <summary>
        /// Gets or sets the brand ID.
        /// </summary>
        /// <value>
        /// The brand ID.
        /// </value>
        public int BrandID
        {
            get
            {
                return _brandID;
            }

            set
            {
                this._brandID = value;
            }
        }

        /// <summary>
        /// Gets or sets the product ID.
        /// </summary>
        /// <value>
        /// The product ID.
        /// </value>
        public int ProductID
        {
            get
            {
                return _productID;
            }

            set
            {
                this._productID = value;
            }
        }

        /// <summary>
        /// Gets or sets the colors.
        /// </summary>
        /// <value>
        /// The colors.
        /// </value>
        public List<IColorCollectionInfo> Colors
        {
            get
            {
                return this._colors;
            }

            // The reference is stored as given, and null is accepted. RemoveDoubles later replaces
            // it with a new list.
            set
            {
                this._colors = value;
            }
        }

        /// <summary>
        /// Gets the color count.
        /// </summary>
        /// <value>
        /// The color count.
        /// </value>
        public int ColorCount
        {
            get
            {
                // A null list counts as zero colors instead of throwing.
                if (this._colors == null)
                {
                    return 0;
                }

                return this._colors.Count;
            }
        }
    }
}
