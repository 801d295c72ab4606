/*
 * Builds a UDCP dispense command block from a dispense job by appending keys in a fixed order:
 * weight unit, shot unit, quantity, product, base paint and can, then a shelf key when the job has
 * a can height, then the colorant list and a no-punch key. The whole block is assembled in the
 * constructor. Canister-colorant and dispenser-option data come from injected factories, which are
 * invoked only when a colorant lookup or a shelf key needs them. Colorants are addressed either by
 * colorant name or by canister id.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using UdcpCommandKeys = JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys;

namespace JaltaVan.Mix2WinNext.Services.Udcp.Commands
{
    public class DispenseCommand :
        UdcpCommand,
        IDispenseCommand
    {
        /// <summary>
        /// Deferred data sources: the colorant list is fetched on the first colorant lookup, and
        /// the dispenser options only when a shelf key is built.
        /// </summary>
        private readonly Func<IList<CfgCanisterColorant>> _canisterColorantFactory;
        private readonly Func<IList<CfgDispenserOption>> _dispenserSettingFactory;

        /// <summary>
        /// Filled lazily by GetCanisterColorant; it stays null if no colorant is looked up.
        /// </summary>
        private IList<CfgCanisterColorant> _canisterColorants;

        public DispenseCommand(IUdcpDispenseJob dispenseJob, bool doseByColorantName, Func<IList<CfgCanisterColorant>> canisterColorantFactory, Func<IList<CfgDispenserOption>> dispenserSettingFactory)
        {
            _canisterColorantFactory = canisterColorantFactory;
            _dispenserSettingFactory = dispenserSettingFactory;

            if (dispenseJob == null)
            {
                throw new ArgumentNullException("dispenseJob");
            }

            // Any unit other than Gram is sent as milliliters.
            var unitType = dispenseJob.ShotsizeUnit == ShotsizeUnit.Gram
                               ? UdcpCommandKeys.UnitType.Gram
                               : UdcpCommandKeys.UnitType.Milliliter;
            CommandBlock.AddCommandKey(new UdcpCommandKeys.WghCommandKey(unitType));
            // The second value is 1000 times the job's conversion factor, e.g. a factor of 0.5
            // gives 500.
            CommandBlock.AddCommandKey(new UdcpCommandKeys.UntCommandKey(dispenseJob.ShotsizeAmount, 1000d * dispenseJob.UnitConversionFactor));
            CommandBlock.AddCommandKey(new UdcpCommandKeys.LqtCommandKey(1));
            CommandBlock.AddCommandKey(new UdcpCommandKeys.PrdCommandKey(dispenseJob.ProductName));
            CommandBlock.AddCommandKey(new UdcpCommandKeys.BasCommandKey(dispenseJob.BasepaintName));
            CommandBlock.AddCommandKey(new UdcpCommandKeys.CanCommandKey(dispenseJob.CansizeName, dispenseJob.CansizeContents, dispenseJob.CanHeight));
            // A shelf key is added only for a positive can height, and only then are the dispenser
            // options read, so missing shelf settings do not affect jobs with no height.
            if (dispenseJob.CanHeight > 0)
            {
                AddShelfCommand(dispenseJob);
            }

            if (doseByColorantName)
            {
                UdcpCommandKeys.CntCommandKey cntCommandKey = null;

                // Colorants flagged DoNotDispense are skipped. The first remaining colorant
                // creates the key and each later one is appended as another canister entry, which
                // keeps job order. Each name lookup throws ArgumentException if the colorant has
                // no canister entry.
                foreach (var dispenseColorant in dispenseJob.Colorants.Where(djc => !djc.DoNotDispense))
                {
                    if (cntCommandKey == null)
                    {
                        cntCommandKey = new UdcpCommandKeys.CntCommandKey(GetColorantName(dispenseColorant.ColorantId), dispenseColorant.Shots);
                    }
                    else
                    {
                        cntCommandKey.AddCanister(GetColorantName(dispenseColorant.ColorantId), dispenseColorant.Shots);
                    }
                }

                CommandBlock.AddCommandKey(cntCommandKey);
            }
            else
            {
                UdcpCommandKeys.CnxCommandKey cnxCommandKey = null;

                // Same pattern as above, but each colorant is identified by the id of the canister
                // it is configured in.
                foreach (var dispenseColorant in dispenseJob.Colorants.Where(djc => !djc.DoNotDispense))
                {
                    if (cnxCommandKey == null)
                    {
                        cnxCommandKey = new UdcpCommandKeys.CnxCommandKey(GetCanisterId(dispenseColorant.ColorantId), dispenseColorant.Shots);
                    }
                    else
                    {
                        cnxCommandKey.AddCanister(GetCanisterId(dispenseColorant.ColorantId), dispenseColorant.Shots);
                    }
                }

                CommandBlock.AddCommandKey(cnxCommandKey);
            }

            CommandBlock.AddCommandKey(new UdcpCommandKeys.PncCommandKey(UdcpCommandKeys.PunchAction.DoNotPunch));
        }

        private int GetCanisterId(int colorantId)
        {
            return GetCanisterColorant(colorantId)?.CanisterId ?? 0;
        }

        private string GetColorantName(int colorantId)
        {
            var cc = GetCanisterColorant(colorantId);
            return cc == null ? string.Empty : cc.CfgColorant.ColorantName;
        }

        private CfgCanisterColorant GetCanisterColorant(int colorantId)
        {
            // The list is reloaded whenever the cache is null or empty, so an empty result is
            // fetched again on every lookup.
            if (_canisterColorants.IsNullOrEmpty())
            {
                _canisterColorants = _canisterColorantFactory.Invoke();
            }

            // If colorant ids are duplicated, the first configured canister wins.
            CfgCanisterColorant colorant = _canisterColorants.FirstOrDefault(cc => cc.ColorantId == colorantId);
            if (colorant == null)
            {
                throw new ArgumentException($"Colorant with Id: {colorantId} not found!");
            }

            return colorant;
        }

        private void AddShelfCommand(IUdcpDispenseJob dispenseJob)
        {
            // Options are read once per shelf key. The local function below throws
            // InvalidOperationException when an option is absent, which aborts construction of the
            // whole command.
            var dispenserSettings = _dispenserSettingFactory.Invoke();
            string GetSettingValue(string optionname)
            {
                var setting = dispenserSettings.FirstOrDefault(ds => ds.OptionName == optionname);
                if (setting == null)
                {
                    throw new InvalidOperationException("The setting for option " + optionname + " is missing, unable to create the dispense command");
                }

                return setting.CurrentValue;
            }


            // Unrecognised pre-position text falls back to moving completely down, and
            // unrecognised post-position text falls back to no movement.
            var preposition = SettingToShelfPosition(GetSettingValue(Settings.DISPENSERSHELFPREPOSITION), UdcpCommandKeys.ShlCommandKey.ShelfPosition.MoveCompletelyDown, dispenseJob.CanHeight);
            var postposition = SettingToShelfPosition(GetSettingValue(Settings.DISPENSERSHELFPOSTPOSITION), UdcpCommandKeys.ShlCommandKey.ShelfPosition.NoMovement, dispenseJob.CanHeight);

            CommandBlock.AddCommandKey(new UdcpCommandKeys.ShlCommandKey(preposition, dispenseJob.CanHeight, postposition));
        }

        /// <summary>
        /// Maps a setting's text, passed in as optionName, to a shelf position code. Matching is
        /// exact and case-sensitive, and null or any other text returns defaultPosition.
        /// </summary>
        private static int SettingToShelfPosition(string optionName, UdcpCommandKeys.ShlCommandKey.ShelfPosition defaultPosition, int canHeight)
        {
            switch (optionName)
            {
                case "All up":
                    return (int)UdcpCommandKeys.ShlCommandKey.ShelfPosition.AllUp;
                case "Completely down":
                    return (int)UdcpCommandKeys.ShlCommandKey.ShelfPosition.MoveCompletelyDown;
                case "Reference plane":
                    return (int)UdcpCommandKeys.ShlCommandKey.ShelfPosition.ReferencePlane;
                case "No movement":
                    return (int)UdcpCommandKeys.ShlCommandKey.ShelfPosition.NoMovement;
                // Passes the job's can height itself as the position, e.g. a can height of 180
                // returns 180.
                case "Can height":
                    return canHeight;
            }

            return (int)defaultPosition;
        }
    }
}
