/*
 * Checks how PrinterConfiguration.Parse reads an INI-style label template from a file path. The
 * [Label] section fills LabelDefinition. The tests expect ItemType 1, 2 and 3 in the [ItemN]
 * sections to become LabelText, LabelBarcode and LabelImage in PrintItems, and [FlexN] sections to
 * become FlexibleBarcodes. Parse reports false when the [Label] section is absent, unless noLabel
 * is set, and when the file does not exist.
 */
namespace Mix2WinNext.Tests.Printing
{
    using System.IO;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Printing;
    using Xunit;

    public class LabelTemplateTests
    {
        /// <summary>
        /// Parse takes a path rather than text, so each template is written to a fresh temporary
        /// file first.
        /// </summary>
        private static string Template(string text)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ParsesTheLabelItemsAndFlexibleBarcodes()
        {
            // The first constructor argument is null; only the logger comes from the test
            // container.
            var configuration = new PrinterConfiguration(null, TestProgram.Resolve<ILogger>());
            var parsed = configuration.Parse(Template(
                "[Label]\nLeftMargin=5\nTopMargin=6\nPageWidth=400\nPageHeight=300\n"
                + "[Item1]\nItemType=1\nName=\"ColorName\"\nX=10\nY=20\nFontName=\"Arial\"\nFontSize=9.5\nFontBold=True\n"
                + "[Item2]\nItemType=2\nName=Barcode\nBarCodeType=3\nBarCodeHeight=12.5\n"
                + "[Flex1]\nMATCH=\"8712*\"\nCode=42\n"
                + "[Item3]\nItemType=3\nName=Logo\nPicture=logo.bmp\nPictureScale=0.5\n"));

            Assert.True(parsed);
            Assert.Equal((5, 6, 400, 300), (configuration.LabelDefinition.LeftMargin, configuration.LabelDefinition.TopMargin, configuration.LabelDefinition.PageWidth, configuration.LabelDefinition.PageHeight));
            var text = Assert.IsType<LabelText>(configuration.PrintItems[0]);
            // The quoted Name value comes back without its quotes, FontSize keeps its fraction of
            // 9.5, and FontBold=True reads as true.
            Assert.Equal(("ColorName", 10, 20, "Arial", 9.5, true), (text.Name, text.X, text.Y, text.FontName, text.FontSize, text.FontBold));
            Assert.Equal(12.5, Assert.IsType<LabelBarcode>(configuration.PrintItems[1]).BarCodeHeight);
            Assert.Equal("logo.bmp", Assert.IsType<LabelImage>(configuration.PrintItems[2]).Picture);
            // Single() also asserts that the one [Flex1] section produced exactly one flexible
            // barcode; Code is compared as a long.
            var flex = configuration.FlexibleBarcodes.Single();
            Assert.Equal(("8712*", 42L), (flex.Match, flex.Code));
        }

        [Fact]
        public void RefusesATemplateWithoutLabelDefinitionOrFile()
        {
            var configuration = new PrinterConfiguration(null, TestProgram.Resolve<ILogger>());
            // The same item-only template fails by default and passes with noLabel: true, so the
            // missing [Label] section alone decides the result.
            Assert.False(configuration.Parse(Template("[Item1]\nItemType=1\nName=ColorName\n")));
            Assert.True(configuration.Parse(Template("[Item1]\nItemType=1\nName=ColorName\n"), noLabel: true));
            // The path is built but never written, so Parse sees a missing file.
            Assert.False(configuration.Parse(Path.Combine(Path.GetTempPath(), "missing.lbl")));
        }
    }
}
