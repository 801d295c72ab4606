/*
 * A tinting-system combination together with its canisters, read from a Canisters element whose
 * child elements are named Can.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class CanisterColorantMapping : ProfileTintingSystemCombi
    {
        [XmlArray("Canisters")]
        [XmlArrayItem(ElementName = "Can", Type = typeof(Canister))]
        public List<Canister> Canisters { get; set; }
    }
}
