/*
 * Three-way marker for a colorant: optional, included or excluded.
 */
namespace JaltaVan.VALTETIA.Acropolis.Engine.MCO {
	internal enum ColorantSelectionStates { Optional, Included, Excluded }
}
