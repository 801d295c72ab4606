/*
 * Describes one dispenser canister: its number, colorant, size, current contents and the warning
 * and minimal levels.
 */
using JaltaVan.Mix2WinNext.Models.Shared.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpCanister : IUdcpCanister
    {
        public int CanisterNumber { get; private set; }
        public string ColorantName { get; }
        public int Contents { get; set; }
        public int DispensedAmount { get; }
        public int MinimalLevel { get; set; }
        public int Size { get; }
        public int WarningLevel { get; set; }

        public UdcpCanister(int nr,int contents, int size, int warnLevel, int minLevel, string colorantName, int dispensedAmount)
        {
            CanisterNumber = nr;
            Contents = contents;
            Size = size;
            WarningLevel = warnLevel;
            MinimalLevel = minLevel;
            ColorantName = colorantName;
            DispensedAmount = dispensedAmount;
        }
        
        /// <summary>
        /// Folds another canister into this one: it takes over the other's number and adds its
        /// contents, warning level and minimal level. Size, colorant name and dispensed amount keep
        /// this canister's values.
        /// </summary>
        public void Combine(IUdcpCanister canister)
        {
            CanisterNumber = canister.CanisterNumber;
            Contents += canister.Contents;
            WarningLevel += canister.WarningLevel;
            MinimalLevel += canister.MinimalLevel;
        }
    }
}
