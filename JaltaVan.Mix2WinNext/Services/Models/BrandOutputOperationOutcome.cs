/*
 * Pairs a running brand output operation with its result, both set once in the constructor.
 * Succeeded is nullable, so besides true and false it can hold null.
 */
namespace JaltaVan.Mix2WinNext.Services.Models
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    public class BrandOutputOperationOutcome
    {
        public RunningBrandOutputOperation RunningBrandOutputOperation { get; }

        public bool? Succeeded { get; }

        public BrandOutputOperationOutcome(RunningBrandOutputOperation runningBrandOutputOperation, bool? succeeded)
        {
            this.RunningBrandOutputOperation = runningBrandOutputOperation;
            this.Succeeded = succeeded;
        }
    }
}
