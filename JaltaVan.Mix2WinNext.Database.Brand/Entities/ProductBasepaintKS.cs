/*
 * Holds the optical data of one base paint: three Saunderson values, optional gloss and
 * film-thickness values, and five groups of sixteen doubles. The groups are named K, S, Light,
 * Dark and AbsS, and each is suffixed 400 to 700 in steps of 20. The optional CriteriaSet and the
 * owning ProductBasepaint are reachable through navigation properties.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    
    public partial class ProductBasepaintKS
    {
        /// <summary>
        /// Serves both as the identifier and as the link to the owning base paint, which holds this
        /// row as a single reference rather than a collection.
        /// </summary>
        public int ProductBasepaintId { get; set; }
        public Nullable<int> CriteriaSetId { get; set; }
        /// <summary>
        /// The Saunderson values are required doubles, so a new instance starts them at 0, and
        /// nothing here tells an unset value from a real zero.
        /// </summary>
        public double SaundersonK1 { get; set; }
        public double SaundersonK2 { get; set; }
        public double SaundersonAlpha { get; set; }
        /// <summary>
        /// Unlike the spectral columns, these three values are nullable and stay null when no value
        /// is recorded.
        /// </summary>
        public Nullable<double> GlossCorrection { get; set; }
        public Nullable<double> Gloss2014Units { get; set; }
        public Nullable<double> WetFilmThickness { get; set; }
        /// <summary>
        /// K400 to K700 match the K columns of ProductColorantKS, so base-paint and colorant data
        /// share the same sixteen suffixes.
        /// </summary>
        public double K400 { get; set; }
        public double K420 { get; set; }
        public double K440 { get; set; }
        public double K460 { get; set; }
        public double K480 { get; set; }
        public double K500 { get; set; }
        public double K520 { get; set; }
        public double K540 { get; set; }
        public double K560 { get; set; }
        public double K580 { get; set; }
        public double K600 { get; set; }
        public double K620 { get; set; }
        public double K640 { get; set; }
        public double K660 { get; set; }
        public double K680 { get; set; }
        public double K700 { get; set; }
        /// <summary>
        /// S400 to S700 pair with K at the same suffix; ProductColorantKS carries the same S set.
        /// </summary>
        public double S400 { get; set; }
        public double S420 { get; set; }
        public double S440 { get; set; }
        public double S460 { get; set; }
        public double S480 { get; set; }
        public double S500 { get; set; }
        public double S520 { get; set; }
        public double S540 { get; set; }
        public double S560 { get; set; }
        public double S580 { get; set; }
        public double S600 { get; set; }
        public double S620 { get; set; }
        public double S640 { get; set; }
        public double S660 { get; set; }
        public double S680 { get; set; }
        public double S700 { get; set; }
        /// <summary>
        /// The Light and Dark sets have no counterpart on ProductColorantKS; only base paints carry
        /// them.
        /// </summary>
        public double Light400 { get; set; }
        public double Light420 { get; set; }
        public double Light440 { get; set; }
        public double Light460 { get; set; }
        public double Light480 { get; set; }
        public double Light500 { get; set; }
        public double Light520 { get; set; }
        public double Light540 { get; set; }
        public double Light560 { get; set; }
        public double Light580 { get; set; }
        public double Light600 { get; set; }
        public double Light620 { get; set; }
        public double Light640 { get; set; }
        public double Light660 { get; set; }
        public double Light680 { get; set; }
        public double Light700 { get; set; }
        public double Dark400 { get; set; }
        public double Dark420 { get; set; }
        public double Dark440 { get; set; }
        public double Dark460 { get; set; }
        public double Dark480 { get; set; }
        public double Dark500 { get; set; }
        public double Dark520 { get; set; }
        public double Dark540 { get; set; }
        public double Dark560 { get; set; }
        public double Dark580 { get; set; }
        public double Dark600 { get; set; }
        public double Dark620 { get; set; }
        public double Dark640 { get; set; }
        public double Dark660 { get; set; }
        public double Dark680 { get; set; }
        public double Dark700 { get; set; }
        /// <summary>
        /// AbsS is a fifth sixteen-value set, likewise found only on the base-paint side.
        /// </summary>
        public double AbsS400 { get; set; }
        public double AbsS420 { get; set; }
        public double AbsS440 { get; set; }
        public double AbsS460 { get; set; }
        public double AbsS480 { get; set; }
        public double AbsS500 { get; set; }
        public double AbsS520 { get; set; }
        public double AbsS540 { get; set; }
        public double AbsS560 { get; set; }
        public double AbsS580 { get; set; }
        public double AbsS600 { get; set; }
        public double AbsS620 { get; set; }
        public double AbsS640 { get; set; }
        public double AbsS660 { get; set; }
        public double AbsS680 { get; set; }
        public double AbsS700 { get; set; }

        /// <summary>
        /// Null when CriteriaSetId is null; TintingSystem also has its own optional CriteriaSet.
        /// </summary>
        public virtual CriteriaSet CriteriaSet { get; set; }
        public virtual ProductBasepaint ProductBasepaint { get; set; }
    }
}
