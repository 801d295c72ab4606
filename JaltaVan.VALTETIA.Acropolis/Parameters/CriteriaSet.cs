/*
 * Declares an internal delegate with the sender and EventArgs shape of a standard .NET event
 * handler, named for criteria-set parameter changes.
 */
using JaltaVan.VALTETIA.Acropolis.Interfacing;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Parameters {
	internal delegate void CriteriaSetParameterChangedDelegate(object sender, System.EventArgs e);
}
