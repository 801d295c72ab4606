/*
 * Exercises the program's zip file handler. It covers a password round trip through zipping,
 * unzipping to a folder and unzipping into named memory streams, and the refusal of an entry whose
 * path leaves the target folder. Each test instance works in its own random folder under the temp
 * path.
 */
namespace Mix2WinNext.Tests.ExternalUpdates
{
    using System.IO;
    using System.Linq;
    using Ionic.Zip;
    using JaltaVan.Mix2WinNext.Common.Exceptions;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using Xunit;

    public class ZipFileHandlerTests
    {
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        private IZipFileHandler Handler => TestProgram.Resolve<IZipFileHandler>();

        [Fact]
        public void ZipsAndUnzipsWithAPassword()
        {
            var file = Path.Combine(_folder, "prices.xml");
            File.WriteAllText(file, "<prices/>");

            // Zip returns the archive's FileInfo; the same password must be given to every unzip
            // below.
            var zip = Handler.Zip(new FileInfo(file), "prices", "secret");
            Assert.True(Handler.IsZipFile(zip.FullName));

            Handler.Unzip(zip.FullName, Path.Combine(_folder, "out"), "secret");
            // The search covers all subfolders, since the entry may be extracted below the output
            // folder rather than directly in it.
            var unzipped = Directory.GetFiles(Path.Combine(_folder, "out"), "prices.xml", SearchOption.AllDirectories).Single();
            Assert.Equal("<prices/>", File.ReadAllText(unzipped));

            // The stream is named after the file without its extension, and it is rewound before
            // it is read.
            var stream = Handler.UnzipFilesToNamedMemoryStreams(zip.FullName, "secret").Single();
            Assert.Equal("prices", stream.Name);
            stream.Position = 0;
            Assert.Equal("<prices/>", new StreamReader(stream).ReadToEnd());
        }

        [Fact]
        public void RefusesAnEntryOutsideTheTargetFolder()
        {
            var zipPath = Path.Combine(_folder, "evil.zip");
            using (var zip = new ZipFile())
            {
                // The entry name climbs one level above the extraction folder, to _folder itself.
                zip.AddEntry("../evil.txt", "x");
                zip.Save(zipPath);
            }

            var target = Path.Combine(_folder, "out");
            Assert.Throws<ZipFileOperationException>(() => Handler.Unzip(zipPath, target));
            // ToList enumerates the result, so the check runs even if UnzipFiles yields its
            // results lazily.
            Assert.Throws<ZipFileOperationException>(() => Handler.UnzipFiles(zipPath, target).ToList());
            // Nothing may have been written outside out before the exception.
            Assert.False(File.Exists(Path.Combine(_folder, "evil.txt")));
        }
    }
}
