namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common.Interfaces;

    /// <summary>
    /// Makes unique colour numbers: the prefix followed by a code of the letters and digits that cannot be mistaken
    /// for one another, taken from a new guid, which is kept as the colour's comment.
    /// </summary>
    public class GuidPasswordFactory : IGuidPasswordFactory
    {
        private const string Characters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        private const int CodeLength = 8;

        public GuidPassword Generate(string prefix)
        {
            var guid = Guid.NewGuid();
            return new GuidPassword(guid, prefix + Code(guid));
        }

        /// <summary>
        /// Tells whether the colour number was made from the guid in the comment.
        /// </summary>
        public bool ContainsUniqueColorProperties(IUniqueColorProperties uniqueColorProperties)
        {
            return Guid.TryParse(uniqueColorProperties?.Comment, out var guid)
                && uniqueColorProperties.ColorNumber1 != null
                && uniqueColorProperties.ColorNumber1.EndsWith(Code(guid), StringComparison.Ordinal);
        }

        private static string Code(Guid guid)
        {
            return new string(guid.ToByteArray().Take(CodeLength).Select(b => Characters[b % Characters.Length]).ToArray());
        }
    }
}
