/*
 * Turns a CaRMA dispense request into manual dispense jobs and queues them. ProcessAsync works
 * through the single requests in order on a background task. It stops at the first one that fails
 * and reports how many jobs were queued before it. For each single request, Process picks the
 * first active tinting system that knows the request's first colorant and resolves or creates the
 * customer. It then converts every colorant amount into shot-size units and enqueues the job only
 * if every colorant is known.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.DispenseRequests;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using Settings = JaltaVan.Mix2WinNext.Common.Settings;
using Unit = JaltaVan.Mix2WinNext.Database.Brand.Entities.Unit;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests.Formats.CaRMA {
  public class CarmaDispenseProcessor : IExternalDispenseProcessor {
    public delegate CarmaDispenseProcessor Factory(CarmaDispenseRequest request);
    private readonly CarmaDispenseRequest _request;
    private readonly IQueueService _queueService;
    private readonly ICanisterColorantService _canisterColorantService;
    private readonly Common.Diagnostics.ILogger _logger;
    private readonly ICustomersService _customerService;
    private readonly IDispenserService _dispenserService;
    private readonly ISettingsService _settingsService;

    public CarmaDispenseProcessor(CarmaDispenseRequest request, IQueueService queueService, Common.Diagnostics.ILogger logger, ICanisterColorantService canisterColorantService, ICustomersService customerService, IDispenserService dispenserService, ISettingsService settingsService) {
      _request = request;
      _queueService = queueService;
      _logger = logger;
      _dispenserService = dispenserService;
      _canisterColorantService = canisterColorantService;
      _customerService = customerService;
      _settingsService = settingsService;
    }

    /// <summary>
    /// Jobs queued before a failure stay queued. For example, with three requests where the second
    /// fails, the result is (false, 1) and the first job remains enqueued.
    /// </summary>
    public Task<ExternalDispenseProcessorResult> ProcessAsync() {
      return Task.Run(() => {
        var jobCount = 0;
        foreach (var singleRequest in _request.DispenseRequest) {
          var hasSucceeded = Process(singleRequest);

          if (!hasSucceeded)
            return new ExternalDispenseProcessorResult(false, jobCount);

          jobCount++;
        }

        return new ExternalDispenseProcessorResult(true, jobCount);
      });
    }

    /// <summary>
    /// Returns false without enqueueing when no tinting system or canister colorant matches.
    /// Tinting systems and canister colorants are fetched again for every single request.
    /// </summary>
    private bool Process(CarmaSingleDispenseRequest req) {
      var tintingSystems = _dispenserService.GetActiveTintingSystems();
      var availableCanisterColorants = _canisterColorantService.GetCanisterColorants();

      // CansizeContents floors liters times 1000, so a can size of 2.5 gives 2500 and the name
      // "2.5 L". Every job gets a fresh Guid identifier.
      var job = new ManualUdcpDispenseJob {
                                            ActuallyDispensedCans = 0,
                                            BasepaintName = req.BasePaintName,
                                            CansizeContents = (int)Math.Floor((req.CanSize*1000)),
                                            CansizeName = string.Format("{0} L", req.CanSize),
                                            Identifier = Guid.NewGuid(),                                            NrOfCans = req.NumberOfCans,
                                            ProductName = req.SourceName,
                                            ColorName = req.ColorName,
                                            ColorCollectionName = req.FanName,
                                            Origin = DispenseFlows.UdcpSeparated
                                          };

      // Reading index 0 requires the request to list at least one colorant.
      var firstColorantName = req.Colorants.Colorant[0].Name;

      // Only the first colorant chooses the tinting system, and that system's shot size is then
      // used to convert every colorant in the job.
      var tintingSystem = tintingSystems.FirstOrDefault(e => e.CfgColorants.Any(x => x.ColorantName == firstColorantName));

      if (tintingSystem == null) {
        _logger.LogError("  DISPENSE REQUEST INVALID: No tinting system found for colorant " + firstColorantName);
        return false;
      }

      job.ShotsizeAmount = tintingSystem.Shotsize.Amount;
      job.ShotsizeUnit = tintingSystem.Shotsize.Unit.IsVolume ? Entities.Dispense.ShotsizeUnit.Volume : Entities.Dispense.ShotsizeUnit.Weight;
      job.UnitConversionFactor = tintingSystem.Shotsize.Unit.ConversionFactor;

      // With an empty user name the job keeps no customer. When the GDPR consent setting is true
      // (false if unset), the no-customer placeholder replaces the user name.
      if (!string.IsNullOrEmpty(req.UserName)) {
        if (_settingsService.GetGeneralSettingBool(Settings.GENERALGDPRCONSENTREQUIRED, false)) {
          job.Customer = _customerService.GetNoCustomer();
        } else {
          job.Customer = _customerService.GetCustomerByName(req.UserName);
          // A name with no matching customer creates and stores a new customer with just that
          // name.
          if (job.Customer == null) {
            job.Customer = new Customer {
                                          Name = req.UserName
                                        };
            _customerService.Create(job.Customer);
          }
        }
      }
      
      job.Colorants = new List<DispenseColorant>();

      var unitsPerLiter = req.Colorants.UnitsPerLiter;

      // Any unknown colorant aborts the whole single request, so colorants already built are
      // dropped and nothing is enqueued.
      foreach (var colorant in req.Colorants.Colorant) {
        var canisterColorant = availableCanisterColorants.FirstOrDefault(e => e.CfgColorant.ColorantName == colorant.Name);
        
        if (canisterColorant == null) {
          _logger.LogError("  DISPENSE REQUEST INVALID: Unknown colorant " + colorant.Name);
          return false;
        }

        var colorantGrams = (colorant.Units / unitsPerLiter) * 1000; // the value here is in grams, but we need it to be in terms of shotsizeamount
        
        var shotsizeUnitsPerLiter = tintingSystem.Shotsize.Amount * tintingSystem.Shotsize.Unit.ConversionFactor * 1000; //get it in terms of ml or mg first
        // Worked example: Units 20 with UnitsPerLiter 40 gives 500. A shot size of 0.5 with
        // conversion factor 0.001 gives 0.5, so adjustedUnits is 1000 shots.
        var adjustedUnits = colorantGrams / shotsizeUnitsPerLiter;

        // Each colorant gets its own cansize carrying a volume unit with factor 0.001, regardless
        // of the request's can size.
        var unit = new Unit() {
          ConversionFactor = 0.001,
          IsVolume = true
        };

        var cansize = new Cansize() {
          Unit = unit
        };


        var dispenseColorant = new DispenseColorant(
          canisterColorant.ColorantId, colorant.Name, adjustedUnits, false, 1, cansize, tintingSystem.Shotsize, canisterColorant.CfgColorant.Rgb);
        job.Colorants.Add(dispenseColorant);
      }

      // Reached only after every colorant has resolved to a canister colorant.
      _queueService.Enqueue(job);
      return true;
    }
  }
}
