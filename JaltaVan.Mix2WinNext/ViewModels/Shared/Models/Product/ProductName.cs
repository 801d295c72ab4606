using System;
using System.Globalization;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Models.Product
{
    /// <summary>
    /// Contains product name to show.
    /// </summary>
    public struct ProductName
    {
        /// <summary>
        /// The name of the product.
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductName"/> struct.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="useAlternativeName">whether to get the alternative name if it is available.</param>
        public ProductName(Database.Brand.Entities.Product product, bool useAlternativeName)
        {
            // The alternative name is used only when requested and not null or whitespace;
            // otherwise Name is used, which may itself be null.
            _name = useAlternativeName && !string.IsNullOrWhiteSpace(product.AlternativeName)
                ? product.AlternativeName
                : product.Name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductName"/> struct from a name.
        /// </summary>
        /// <param name="name">the name.</param>
        private ProductName(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="ProductName"/> to <see cref="string"/> .
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator string(ProductName name)
        {
            // Converting uses the invariant culture. A null name becomes the empty string, so a
            // string round-trip turns null into "" (which then does compare equal to "").
            return name.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="string"/> to <see cref="ProductName"/> .
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator ProductName(string name)
        {
            // Wraps the string as is. A null string gives an instance that behaves like
            // default(ProductName).
            return new ProductName(name);
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(ProductName source, ProductName target)
        {
            // Delegates to Equals(object), boxing target as a ProductName, so the null-name rule
            // applies: two null names are unequal.
            return source.Equals(target);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(ProductName source, ProductName target)
        {
            return !source.Equals(target);
        }

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// toes the string with the specified culture information.
        /// </summary>
        /// <param name="cultureInfo">The culture information.</param>
        /// <returns>a string.</returns>
        public string ToString(CultureInfo cultureInfo)
        {
            // String.ToString(IFormatProvider) returns the same string, so the culture does not
            // change the result.
            return _name?.ToString(cultureInfo) ?? string.Empty;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            switch (obj)
            {
                case string result:
                    // Both string and ProductName operands go through SafeEquals, so == with a
                    // string and == with a ProductName compare names the same way.
                    return _name != null && _name.SafeEquals(result);
                case ProductName result:
                    return _name != null && _name.SafeEquals(result.ToString(CultureInfo.InvariantCulture));
            }

            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the plain string hash of the name; a null name hashes to 0.
            return _name?.GetHashCode() ?? 0;
        }
    }
}
