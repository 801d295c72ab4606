/*
 * Prints the label of a dispense job. The template path is read from the printer setting chosen by
 * the job's flow, and PrinterConfiguration parses it into a label definition and print items. A
 * PrintDocument then draws those items on the printer named in the settings. Each item's text
 * comes from the job property with the same name, found by reflection, and falls back to the
 * item's own text. An item named "Remark" shows the additional remark instead. Missing templates
 * are logged as warnings, and printer errors are logged rather than thrown.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace JaltaVan.Mix2WinNext.Printing
{
    /// <summary>
    /// Prints the label of a dispense job on the label printer, laid out by the label template of the job's flow.
    /// </summary>
    public class LabelPrintingService : IPrinterService
    {
        /// <summary>
        /// An item with this name always shows the additionalRemark argument and never reads a job
        /// property.
        /// </summary>
        private const string RemarkItemName = "Remark";

        /// <summary>
        /// Some flows share a template setting: Manual and ManualTinting use the same one, and both
        /// dispense-request flows use the same one as ExternalDispense. A flow missing from this
        /// map gets no template, so nothing is printed for it.
        /// </summary>
        private static readonly IDictionary<DispenseFlows, string> LabelDesigns = new Dictionary<DispenseFlows, string>
        {
            { DispenseFlows.Brand, Settings.PRINTERLABELDESIGNBRANDFLOW },
            { DispenseFlows.Spectro, Settings.PRINTERLABELDESIGNSPECTROFLOW },
            { DispenseFlows.History, Settings.PRINTERLABELDESIGNHISTORYFLOW },
            { DispenseFlows.CreateColor, Settings.PRINTERLABELDESIGNCREATECOLORFLOW },
            { DispenseFlows.OwnColors, Settings.PRINTERLABELDESIGNOWNCOLORSFLOW },
            { DispenseFlows.CustomizedColor, Settings.PRINTERLABELDESIGNCUSTOMIZEDCOLORFLOW },
            { DispenseFlows.ManualTinting, Settings.PRINTERLABELDESIGNMANUALTINTING },
            { DispenseFlows.Manual, Settings.PRINTERLABELDESIGNMANUALTINTING },
            { DispenseFlows.Undercoat, Settings.PRINTERLABELDESIGNUNDERCOAT },
            { DispenseFlows.DispenseRequestsCarma, Settings.PRINTERLABELDESIGNDISPENSEREQUESTS },
            { DispenseFlows.DispenseRequestsThirdParty, Settings.PRINTERLABELDESIGNDISPENSEREQUESTS },
            { DispenseFlows.ExternalDispense, Settings.PRINTERLABELDESIGNDISPENSEREQUESTS }
        };

        private readonly ISettingsService _settingsService;
        private readonly ILogger _logger;

        public LabelPrintingService(ISettingsService settingsService, ILogger logger)
        {
            _settingsService = settingsService;
            _logger = logger;
        }

        public void Print(IUdcpDispenseJob dispenseJob)
        {
            // The shorter overloads pass null for the parts they lack and end in the four-argument
            // Print.
            Print(dispenseJob, null);
        }

        public void Print(IUdcpDispenseJob dispenseJob, string additionalRemark)
        {
            // An unmapped flow or a missing setting gives a null path, which the next method turns
            // into a warning instead of printing.
            var templatePath = LabelDesigns.TryGetValue(dispenseJob.Origin, out var labelDesign) ? GetPrinterSetting(labelDesign) : null;
            Print(templatePath, dispenseJob, additionalRemark);
        }

        public void Print(string templatePath, IUdcpDispenseJob dispenseJob)
        {
            Print(templatePath, dispenseJob, null);
        }

        public void Print(string templatePath, IUdcpDispenseJob dispenseJob, string additionalRemark)
        {
            var configuration = new PrinterConfiguration(dispenseJob, _logger);
            // Parse runs only when a path is given; if it returns false, nothing is printed
            // either.
            if (string.IsNullOrEmpty(templatePath) || !configuration.Parse(templatePath))
            {
                _logger.Warn("No label printed: no valid label template (" + templatePath + ").");
                return;
            }

            using (var document = new PrintDocument())
            {
                document.PrinterSettings.PrinterName = GetPrinterSetting(Settings.PRINTERACTUALLABELPRINTER);
                // A missing or non-numeric setting gives one copy, and values below 1 are raised
                // to 1, e.g. "3" gives 3, "0" gives 1 and "abc" gives 1.
                document.PrinterSettings.Copies = (short)Math.Max(1, int.TryParse(GetPrinterSetting(Settings.PRINTERAMOUNTOFLABELS), out var amount) ? amount : 1);
                // Draw never sets HasMorePages, so each copy is a single page.
                document.PrintPage += (sender, args) => Draw(args.Graphics, configuration, additionalRemark);
                try
                {
                    document.Print();
                }
                catch (Exception ex) when (ex is InvalidPrinterException || ex is Win32Exception)
                {
                    _logger.LogError(ex, "Unable to print the label on printer " + document.PrinterSettings.PrinterName + ".");
                }
            }
        }

        private static void Draw(Graphics graphics, PrinterConfiguration configuration, string additionalRemark)
        {
            // A missing definition is replaced by a new one, so the margins below can still be
            // read.
            var label = configuration.LabelDefinition ?? new LabelDefinition();
            foreach (var item in configuration.PrintItems)
            {
                // For a Remark item the text is the additional remark, even when it is null. Any
                // other item uses the job property value first and falls back to the item's own
                // text.
                var text = item.Name == RemarkItemName ? additionalRemark : GetJobValue(configuration.Dispensejob, item.Name) ?? item.Text;
                // An item's offset is added to the label margin, e.g. a left margin of 5 and an X
                // of 20 draw at 25.
                float x = label.LeftMargin + item.X, y = label.TopMargin + item.Y;
                switch (item)
                {
                    // Hidden items and null text are skipped. The font defaults to generic sans
                    // serif, and to size 8 when the size is not positive. A positive MaxTextLength
                    // cuts the text, e.g. a limit of 10 turns "Ocean Blue Matt" into "Ocean Blue".
                    case LabelText labelText when !labelText.Hide && text != null:
                        var style = (labelText.FontBold ? FontStyle.Bold : 0) | (labelText.FontItalic ? FontStyle.Italic : 0) | (labelText.FontUnderline ? FontStyle.Underline : 0);
                        using (var font = new Font(labelText.FontName ?? FontFamily.GenericSansSerif.Name, (float)(labelText.FontSize > 0 ? labelText.FontSize : 8), style))
                        {
                            graphics.DrawString(labelText.MaxTextLength > 0 && text.Length > labelText.MaxTextLength ? text.Substring(0, labelText.MaxTextLength) : text, font, Brushes.Black, x, y);
                        }

                        break;
                    // For a barcode item, only its human-readable text is drawn, in the system
                    // default font.
                    case LabelBarcode barcode when barcode.BarCodeHumanReadable && text != null:
                        graphics.DrawString(text, SystemFonts.DefaultFont, Brushes.Black, x, y);
                        break;
                    // The image is loaded from its file on each page and disposed afterwards. A
                    // scale of zero or less counts as 1, and 0.5 draws a 200x100 picture at
                    // 100x50.
                    case LabelImage image when !string.IsNullOrEmpty(image.Picture):
                        using (var picture = Image.FromFile(image.Picture))
                        {
                            var scale = image.PictureScale > 0 ? image.PictureScale : 1;
                            graphics.DrawImage(picture, x, y, (float)(picture.Width * scale), (float)(picture.Height * scale));
                        }

                        break;
                }
            }
        }

        private static string GetJobValue(IUdcpDispenseJob dispenseJob, string name)
        {
            // Looks up a public property on the job's runtime type by exact name. A null job, an
            // empty name or an unknown name gives null, so the item's own text is used.
            var property = string.IsNullOrEmpty(name) ? null : dispenseJob?.GetType().GetProperty(name);
            return property?.GetValue(dispenseJob)?.ToString();
        }

        private string GetPrinterSetting(string optionName)
        {
            // Takes the first printer setting with this option name; a null settings list or no
            // match gives null.
            return _settingsService.GetPrinterSettings()?.FirstOrDefault(s => s.OptionName == optionName)?.CurrentValue;
        }
    }
}
