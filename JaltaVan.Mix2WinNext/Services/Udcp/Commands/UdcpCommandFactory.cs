/*
 * Turns each command request into a UdcpExtensionCommand that carries one extension name and its
 * parameters. The class implements every factory interface itself, so one instance can be handed
 * out for all of them. Signatures that two interfaces share are implemented explicitly and can be
 * reached only through their interface: the parameterless Create of resume and version, and the
 * canister list of purge and stir.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums;
using JaltaVan.Mix2WinNext.Services.Udcp.Enums;

namespace JaltaVan.Mix2WinNext.Services.Udcp.Commands
{
    /// <summary>
    /// Creates the UDCP command extensions.
    /// </summary>
    public class UdcpCommandFactory :
        ICleanCommandFactory,
        IFillCanisterCommandFactory,
        IMachineInfoCommandFactory,
        IPurgeCommandFactory,
        IResetCommandFactory,
        IResumeFormulaCommandFactory,
        IShowServiceWindowCommandFactory,
        IStirColCommandFactory,
        IStirCommandFactory,
        IVersionCommandFactory
    {
        public ICleanCommand Create(int canister)
        {
            // Canister 0 stands for the whole machine. Create(0) sends CLEAN, and Create(4) sends
            // CLEANCOL with canister 4.
            return canister == 0 ? new UdcpExtensionCommand(CommandExtension.CLEAN) : new UdcpExtensionCommand(CommandExtension.CLEANCOL, canister);
        }

        public IFillCanisterCommand Create(FillCanisterOption option, int canister, int amount = 0)
        {
            // The option goes in as a string, so it is quoted while canister and amount are not.
            // Amount defaults to 0, which is what PREPARE uses.
            return new UdcpExtensionCommand(CommandExtension.FILLCANISTER, option.ToString(), canister, amount);
        }

        public IMachineInfoCommand Create(MachineInfoOption option)
        {
            return new UdcpExtensionCommand(CommandExtension.MACHINE_INFO, option.ToString());
        }

        public IPurgeCommand Create(IList<int> canisters)
        {
            // Numbers of zero or below are dropped, so a list holding only the default canister 0
            // sends PURGE with no parameters at all.
            return new UdcpExtensionCommand(CommandExtension.PURGE, canisters.Where(c => c > 0).Cast<object>().ToArray());
        }

        public IResetCommand Create(bool hardReset = false)
        {
            // The flag is sent as 1 or 0 rather than as a bool, whose text would be True or False.
            return new UdcpExtensionCommand(CommandExtension.RESET, hardReset ? 1 : 0);
        }

        IResumeFormulaCommand IResumeFormulaCommandFactory.Create()
        {
            return new UdcpExtensionCommand(CommandExtension.RESUME_FORMULA);
        }

        public IShowServiceWindowCommand Create(string password)
        {
            // A null password becomes an empty quoted parameter, so the parameter is still sent.
            return new UdcpExtensionCommand(CommandExtension.SHOWSERVICEWINDOW, password ?? string.Empty);
        }

        public IStirColCommand Create(IList<string> colorants)
        {
            return new UdcpExtensionCommand(CommandExtension.STIRCOL, colorants.Cast<object>().ToArray());
        }

        IStirCommand IStirCommandFactory.Create(IList<int> canisters)
        {
            return new UdcpExtensionCommand(CommandExtension.STIR, canisters.Where(c => c > 0).Cast<object>().ToArray());
        }

        IVersionCommand IVersionCommandFactory.Create()
        {
            return new UdcpExtensionCommand(CommandExtension.VERSION);
        }
    }
}
