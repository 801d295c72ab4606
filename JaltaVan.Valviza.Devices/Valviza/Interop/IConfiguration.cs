/*
 * Contract for reading and saving a set of configuration settings held through their base type.
 */
using System.Collections.Generic;
using Valviza.Interop.DTO;

namespace Valviza.Interop
{
    public interface IConfiguration
    {
        ICollection<ConfigSettingBase> Options { get; }
        bool Read();

        void Save();
    }
}
