/*
 * Rewrites a profile file in place through the injected file system, turning each numbered Can
 * element into a nested Can element with Id and ColorantId children.
 */
using System.Text.RegularExpressions;
using JaltaVan.Mix2WinNext.Common;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles
{
    using System.IO.Abstractions;

    public class ProfileTransformer
    {
        private readonly IFileSystem _fileSystem;

        /// <summary>
        /// For example, &lt;Can3&gt;12&lt;/Can3&gt; becomes
        /// &lt;Can&gt;&lt;Id&gt;3&lt;/Id&gt;&lt;ColorantId&gt;12&lt;/ColorantId&gt;&lt;/Can&gt;.
        /// The \1 requires the closing number to match the opening one, so
        /// &lt;Can3&gt;12&lt;/Can4&gt; is left as is. Output needs digits right after Can, so a
        /// second run leaves it unchanged.
        /// </summary>
        private const string CanRegexPattern = @"<Can(\d+)>(\d+)</Can\1>";
        private const string CanRegexReplacement = @"<Can><Id>$1</Id><ColorantId>$2</ColorantId></Can>";

        public ProfileTransformer(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// The return value comes straight from ChangeFileContents.
        /// </summary>
        public bool Transform(string path)
        {
            return _fileSystem.ChangeFileContents(
                path,
                fileContents => Regex.Replace(
                    fileContents,
                    CanRegexPattern,
                    CanRegexReplacement));
        }
    }
}
