/*
 * Describes a numbered colorant canister with integer contents, size, warning and minimal levels
 * and dispensed amount, plus Combine taking another canister.
 */
namespace JaltaVan.Mix2WinNext.Models.Shared.Udcp
{
    public interface IUdcpCanister
    {
        void Combine(IUdcpCanister canister);

        int CanisterNumber { get; }

        int Contents { get; }

        int Size { get; }

        int WarningLevel { get; }

        int MinimalLevel { get; }

        string ColorantName { get; }

        int DispensedAmount { get; }
    }
}
