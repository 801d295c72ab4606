namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Models.Shared.Udcp;

    public interface IUdcpResult
    {
        /// <summary>
        /// ResultCode is always present; OutputCode below is nullable and may be absent.
        /// </summary>
        int ResultCode { get; }

        /// <summary>
        /// The output code which ends up in the filename of the done file. The meaning of this output code depends on the CMD 
        /// </summary>
        /// <remarks>
        /// On accompany machines, the Colorant CpsResult contains nothing.
        /// The dispense operation returns additional information in Colorant CpsOutputCode. 
        /// In the current 2.06v DLL choices are made based upon result/output code combination:
        ///   0/0 = done fine
        ///   0/16 = done but error
        ///   
        /// On Expert machines CpsResult contains 0 or 1 and CpsOutputCode contains 0 or 16, meaning done fine and done with error.
        /// </remarks>
        int? OutputCode { get; }

        /// <summary>
        /// The error message returned from the dispenser (in the message file).
        /// </summary>
        /// <remarks>This can also be readily read with the DispenserStatus() (Status) command</remarks>
        string MessageResult { get; }

        IList<IUdcpCanister> Canisters { get; }

        IList<string> Errors { get; }

        IList<string> Features { get; }

        /// <summary>
        /// Version is a list of strings, not a single value.
        /// </summary>
        IList<string> Version { get; }
    }
}
