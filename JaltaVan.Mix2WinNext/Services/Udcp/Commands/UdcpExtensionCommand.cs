/*
 * Builds a command whose block holds a single extension key made from the extension name and its
 * parameters, each turned into text when the command is created.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands;
using JaltaVan.Mix2WinNext.Services.Udcp.Enums;

namespace JaltaVan.Mix2WinNext.Services.Udcp.Commands
{
    /// <summary>
    /// A UDCP command extension (everything but dispensing): one line "EXTENSION param1 .. paramN" between @RUN and @END.
    /// </summary>
    public class UdcpExtensionCommand :
        UdcpCommand,
        ICleanCommand,
        IFillCanisterCommand,
        IMachineInfoCommand,
        IPurgeCommand,
        IResetCommand,
        IResumeFormulaCommand,
        IShowServiceWindowCommand,
        IStirColCommand,
        IStirCommand,
        IVersionCommand
    {
        public UdcpExtensionCommand(CommandExtension extension, params object[] parameters)
        {
            CommandBlock.AddCommandKey(new ExtensionKey(extension, parameters));
        }

        private class ExtensionKey : UdcpCommandExtension
        {
            public ExtensionKey(CommandExtension extension, object[] parameters)
                : base(extension.ToString())
            {
                // Zero, because RESUME_FORMULA, VERSION and a PURGE or STIR whose canisters were
                // all filtered out carry no parameters.
                MinimalNumberOfParams = 0;
                // Strings go through AddQuotes and everything else is formatted in the invariant
                // culture, so 2.5 stays 2.5 and never becomes 2,5 on a machine with a comma
                // decimal separator.
                Parameters = parameters.Select(p => p is string s ? AddQuotes(s) : System.Convert.ToString(p, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            }

            public override IList<string> Parameters { get; }
        }
    }
}
