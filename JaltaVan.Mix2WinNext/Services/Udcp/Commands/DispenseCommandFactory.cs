/*
 * Creates dispense commands and wires the colorant and settings services into each one as deferred
 * factories, so each service is queried only when that command needs its data, and queried anew
 * for every created command. Because the command builds its block in its constructor, colorant
 * lookup failures and missing-setting errors surface directly from Create.
 */
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands;
using System;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Services.Udcp.Commands
{
    public class DispenseCommandFactory : IDispenseCommandFactory
    {
        private readonly ICanisterColorantService _canisterColorantService;
        private readonly ISettingsService _settingsService;

        public DispenseCommandFactory(ICanisterColorantService canisterColorantService, ISettingsService settingsService)
        {
            _canisterColorantService = canisterColorantService;
            _settingsService = settingsService;
        }

        public IDispenseCommand Create(IUdcpDispenseJob dispenseJob, bool doseByColorantName)
        {
            // Each invocation queries the service again; the command caches only the colorant
            // list, not the dispenser options.
            var colorantFactory = new Func<IList<Entities.Main.CfgCanisterColorant>>(() =>
            {
                return _canisterColorantService.GetCanisterColorants();
            });

            var dispenserSettingFactory = new Func<IList<Entities.Main.CfgDispenserOption>>(() =>
            {
                return _settingsService.GetDispenserOptions();
            });

            return new DispenseCommand(dispenseJob, doseByColorantName, colorantFactory, dispenserSettingFactory);
        }
    }
}
