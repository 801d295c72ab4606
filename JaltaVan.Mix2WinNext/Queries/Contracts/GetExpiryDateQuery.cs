/*
 * Marker query with no inputs; its handler yields a nullable DateTime.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System;

    public class GetExpiryDateQuery : IQuery<DateTime?>
    {
    }
}
