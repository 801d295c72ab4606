/*
 * Bundles a branch-and-bound outcome; because it is a struct, copies share only the RoundedVolumes
 * array.
 */
namespace JaltaVan.VALTETIA.Acropolis.Engine.MCO {
	internal struct BranchAndBoundResult {
		internal bool Succeeded;
		internal double Answer;
		internal double[] RoundedVolumes;
		internal bool LazyBranchAndBound;
		internal int NrBranches;
		internal int ColorantIndex;
	}
}
