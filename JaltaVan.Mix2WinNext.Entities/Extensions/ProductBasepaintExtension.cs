using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Entities.Extensions
{
	/// <summary>
	/// Extensions for the <see cref="ProductBasepaint"/> type, allow the usage of this type in Mix2Win specific context.
	/// </summary>
	public static class ProductBasepaintExtensions
	{
		/// <summary>
		/// Filters the specified product basepaints based on their identifiers.
		/// </summary>
		/// <param name="productBasepaints">The product basepaints.</param>
		/// <param name="allowedProductBasepaintIds">The allowed product basepaint ids, the identifiers that will be used to filter the specified product basepaints on.</param>
		/// <returns>An <see cref="ICollection{T}"/> of <see cref="ProductBasepaint"/> that contains the filtered entities from the specified items in the specified <paramref name="productBasepaints"/> extended collection.</returns>
		public static ICollection<ProductBasepaint> Filter(this IEnumerable<ProductBasepaint> productBasepaints, IEnumerable<int> allowedProductBasepaintIds)
		{
			// Only the id list is checked here. A null source throws from Where itself.
			allowedProductBasepaintIds.ThrowArgumentNullIfNull(nameof(allowedProductBasepaintIds));

			// Contains runs once per basepaint over the ids, so a lazy id sequence is enumerated
			// repeatedly. The result keeps source order.
			return productBasepaints.Where(pb => allowedProductBasepaintIds.Contains(pb.ProductBasepaintId)).ToList();
		}
	}
}
