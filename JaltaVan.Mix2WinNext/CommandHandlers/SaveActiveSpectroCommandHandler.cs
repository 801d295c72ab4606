/*
 * Makes the named spectro the single active one and resets its options to the defaults. An empty
 * name removes the first configured spectro, and an unknown name or the already active spectro
 * changes nothing. Otherwise the current spectro and all configured options are removed, and a
 * CfgSpectro row built from the matching default "Spectro Model" option is added. Every default
 * option for that SpectroId is then copied into CfgSpectroOptions before the final save.
 */
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class SaveActiveSpectroCommandHandler : CommandHandler<MainDbContext, SaveActiveSpectroCommand>
    {
        public SaveActiveSpectroCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
			: base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveActiveSpectroCommand command, MainDbContext context)
        {
			// Only the spectro row is removed here, and the configured options are left in place.
			if (string.IsNullOrEmpty(command.SpectroName))
			{
				var spectr = context.CfgSpectroes.FirstOrDefault();
				if (spectr != null)
				{
					context.CfgSpectroes.Remove(spectr);
					context.SaveChanges();
				}

				return;
			}

			// The name is matched against the CurrentValue of a "Spectro Model" default option.
			// That option's SpectroId then identifies the model for everything below.
			var cfgSpectroOption = context.DefaultSpectroOptions.FirstOrDefault(e => e.OptionName == "Spectro Model" && e.CurrentValue == command.SpectroName);
			
			if (cfgSpectroOption == null)
			{
				return;
			}

			var currentSpectro = context.CfgSpectroes.FirstOrDefault();

			if (currentSpectro == null)
			{
				// When no spectro is active, existing CfgSpectroOptions are not cleared before the
				// defaults are added below.
				var spectro = new Entities.Main.CfgSpectro() { SpectroId = cfgSpectroOption.SpectroId, SpectroName = cfgSpectroOption.CurrentValue };
				context.CfgSpectroes.Add(spectro);
				context.SaveChanges();				
			}
			else
			{
				if (currentSpectro.SpectroId == cfgSpectroOption.SpectroId)
				{
					return;
				}

				foreach (var option in context.CfgSpectroOptions)
				{
					context.CfgSpectroOptions.Remove(option);
				}

				// The option deletions are saved first, and the spectro row is removed in a
				// separate save.
				context.SaveChanges();
				context.CfgSpectroes.Remove(currentSpectro);
				context.SaveChanges();
				var newSpectro = new Entities.Main.CfgSpectro() { SpectroId = cfgSpectroOption.SpectroId, SpectroName = cfgSpectroOption.CurrentValue };
				context.CfgSpectroes.Add(newSpectro);
			}

			var defaultSpectroSettings = context.DefaultSpectroOptions.Where(e => e.SpectroId == cfgSpectroOption.SpectroId);
			foreach (var defaultSpectroSetting in defaultSpectroSettings)
			{
				var cfgSpectroOptions = new Entities.Main.CfgSpectroOption()
				{
					CurrentValue = defaultSpectroSetting.CurrentValue,
					DataType = defaultSpectroSetting.DataType,
					InputData = defaultSpectroSetting.InputData,
					InputType = defaultSpectroSetting.InputType,
					OptionName = defaultSpectroSetting.OptionName,
					SpectroId = defaultSpectroSetting.SpectroId,
					UserLevel = defaultSpectroSetting.UserLevel,
					Valid = defaultSpectroSetting.Valid
				};

				context.CfgSpectroOptions.Add(cfgSpectroOptions);
			}

			context.SaveChanges();
        }
    }
}
