/*
 * Holds a color number and a comment, either both empty strings or taken from a GuidPassword,
 * whose password becomes ColorNumber1 and whose guid, as text, becomes Comment.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Interfaces;

    public class UniqueColorProperties : IUniqueColorProperties
    {
        public UniqueColorProperties()
        {
            ColorNumber1 = string.Empty;
            Comment = string.Empty;
        }

        public UniqueColorProperties(GuidPassword guidPassword)
        {
            guidPassword.ThrowArgumentNullIfNull(nameof(guidPassword));

            ColorNumber1 = guidPassword.Password;
            Comment = guidPassword.Guid.ToString();
        }

        public string ColorNumber1 { get; }

        public string Comment { get; }
    }
}
