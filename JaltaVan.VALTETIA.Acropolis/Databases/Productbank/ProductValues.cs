/*
 * Holds a product's colorant data in memory. A Product owns a ColorantCollection of Colerant
 * records (name, type, id and K and S arrays created with 16 slots) and a PhysicalModelCollection
 * keyed by base paint id. Each PhysicalModel holds paste and base PhysicalColerantCollections
 * keyed by colorant id. Their PhysicalColorant entries point back to a Colerant and add
 * concentration limits, bounds and Saunderson values. Each of the three collections hides the
 * two-argument Dictionary.Add behind a throwing version and offers a typed Add that builds or keys
 * the entry itself.
 */
using System;
using System.Collections.Generic;
using JaltaVan.VALTETIA.Acropolis.Enumerations;

namespace JaltaVan.VALTETIA.Acropolis.Databases.Productbank {
	public class Product {
		
		#region construction
		/// <summary>
		/// Defaults the name to an empty string; the collections are still created, so
		/// PhysicalModels and Colorants are not null right after construction.
		/// </summary>
		public Product() : this(String.Empty) { }
		
		public Product(string name) {
			Name = name;
			PhysicalModels = new PhysicalModelCollection();
			Colorants      = new ColorantCollection();
		}
		#endregion construction

		#region properties

		// property: PhysicalModels
		public PhysicalModelCollection PhysicalModels { get; set; }

		// property: Name
		public string Name { get; set; }

		// property: Colorants
		public ColorantCollection Colorants { get; set; }
		#endregion properties

		#region methods
		/// <summary>
		/// For example, a product named "Base" with 2 models and 3 colorants prints "Base with 2
		/// models and 3 colorants"; it throws NullReferenceException if either collection has been
		/// set to null.
		/// </summary>
		public override string ToString() { return string.Format("{0} with {1} models and {2} colorants", Name, PhysicalModels.Count, Colorants.Count); }
		#endregion methods

	}

	public class Colerant {
		#region construction
		/// <summary>
		/// Null is rejected with ArgumentNullException before the IsNullOrEmpty test, so that test
		/// only catches an empty string, which gets ArgumentOutOfRangeException; the id is not
		/// checked.
		/// </summary>
		public Colerant(string name, string type, int id) {
			if (name == null)                { throw new ArgumentNullException("name"); }
			if (String.IsNullOrEmpty(name))  { throw new ArgumentOutOfRangeException("name is empty"); }
			if (type == null)                { throw new ArgumentNullException("type"); }
			if (String.IsNullOrEmpty(type))  { throw new ArgumentOutOfRangeException("type is empty"); }

			Name = name;
			Type = type;
			ID   = id;

			// K and S start as zero-filled arrays of 16 values, but the public setters let callers
			// replace them with arrays of any length.
			KValues = new double[16];
			SValues = new double[16];
		}
		#endregion construction

		#region properties

		// property: Name
		public string Name { get; set; }

		// property: Type
		public string Type { get; set; }

		// property: ID
		public int ID { get; set; }

		// property: KValues
		public double[] KValues { get; set; }

		// property: SValues
		public double[] SValues { get; set; }

		#endregion properties

		#region methods

		/// <summary>
		/// The new Colerant gets its own 16-value arrays from its constructor, and CopyTo fills
		/// them, so the copy shares no array with the source; CopyTo throws if KValues or SValues
		/// was replaced by an array longer than 16.
		/// </summary>
		public Colerant Copy() {
			Colerant result = new Colerant(Name, Type, ID);
			KValues.CopyTo(result.KValues, 0);
			SValues.CopyTo(result.SValues, 0);
			return result;
		}

		#endregion methods

	}

	public class ColorantCollection : Dictionary<string, Colerant> {
		#region methods

		/// <summary>
		/// Repeats the Colerant constructor checks, so bad input fails before an instance is built.
		/// </summary>
		public void Add(string name, string type, int id) {
			if (name == null)                { throw new ArgumentNullException("name"); }
			if (String.IsNullOrEmpty(name))  { throw new ArgumentOutOfRangeException("name is empty"); }
			if (type == null)                { throw new ArgumentNullException("type"); }
			if (String.IsNullOrEmpty(type))  { throw new ArgumentOutOfRangeException("type is empty"); }

			var tmp = new Colerant(name, type, id);
			// The key joins type and name with an underscore: type "Paste" and name "Red" give
			// "Paste_Red". Adding a second colorant with the same type and name makes
			// Dictionary.Add throw ArgumentException.
			base.Add(string.Format("{0}_{1}", type, tmp.Name), tmp);
		}
		
		/// <summary>
		/// Hides the inherited Add, so a direct call on a ColorantCollection throws; a call through
		/// a Dictionary&lt;string, Colerant&gt; reference, or through the indexer, still reaches
		/// the base storage.
		/// </summary>
		[Obsolete("please use the Add(string, string, int) method")]
		public new void Add(string key, Colerant value) { throw new ApplicationException("this method should not be used"); }
		
		#endregion methods
	}

	public class PhysicalModel {
		#region construction

		/// <summary>
		/// Only the two names are validated; BaseAmount_mls and the three Saunderson values start
		/// at zero, and both colorant collections start empty.
		/// </summary>
		public PhysicalModel(string name, string baseColorantName, int baseId) {
			if (name == null)                        { throw new ArgumentNullException("name"); }
			if (String.IsNullOrEmpty(name))          { throw new ArgumentOutOfRangeException("name is empty"); }
			if (baseColorantName == null)            { throw new ArgumentNullException("baseColorantName"); }
			if (String.IsNullOrEmpty(baseColorantName)) { throw new ArgumentOutOfRangeException("baseColorantName is empty"); }

			BasePaintID       = baseId;
			Name              = name;
			BaseColorantName  = baseColorantName;
			PasteColorants    = new PhysicalColerantCollection();
			BaseColorants     = new PhysicalColerantCollection();
		}
		#endregion construction

		#region properties

		/// <summary>
		/// PhysicalModelCollection.Add uses BasePaintID as the key, so changing it after insertion
		/// does not move the entry.
		/// </summary>
		public int BasePaintID { get; set; }
		public double SaundersonAlphas { get; set; }
		public double SaundersonK1s { get; set; }
		public double SaundersonK2s { get; set; }

		// property: Name
		public string Name { get; set; }

		// property: BaseColorantName
		public string BaseColorantName { get; set; }

		// property: BaseAmount_mls
		public double BaseAmount_mls { get; set; }

		// property: PasteColorants
		public PhysicalColerantCollection PasteColorants { get; set; }

		// property: BaseColorants
		public PhysicalColerantCollection BaseColorants { get; set; }

		#endregion properties
	}

	public class PhysicalColorant {
		#region construction

		/// <summary>
		/// ID and Type are copied once here, so later changes to the Colerant's ID or Type, or a
		/// different Colorant assigned afterwards, leave them unchanged, while Name always reads
		/// through Colorant. KValues and SValues reference the Colerant's own arrays, so element
		/// edits show up in both. Bounds, BaseAmount_ml and the Saunderson values start at zero.
		/// </summary>
		public PhysicalColorant(Colerant colorant, double minConcentration, double maxConcentration) {
			if (colorant == null) { throw new ArgumentNullException("colorant"); }

			Minpaste_ml    = minConcentration;
			Maxpaste_ml    = maxConcentration;

			Colorant       = colorant;
			ID             = colorant.ID;
            Type           = colorant.Type;
			KValues        = colorant.KValues;
			SValues        = colorant.SValues;
		}
		#endregion construction

		#region properties

		// property: BaseAmount_ml
		public double BaseAmount_ml { get; set; }

		// property: Minpaste_ml
		public double Minpaste_ml { get; set; }
		
		// property: Maxpaste_ml
		public double Maxpaste_ml { get; set; }

		// property: LowerBound
		public double LowerBound { get; set; }

		// property: UpperBound
		public double UpperBound { get; set; }

		// property: Name
		public string Name { get { return Colorant.Name; } }

		// property: Type
		public string Type { get; set; }

		// property: ID
		public int ID { get; set; }

		public double SaundersonAlpha { get ; set ; }
		public double SaundersonK1 { get; set; }
		public double SaundersonK2 { get; set; }

		// property: KValues
		public double[] KValues { get; set; }

		// property: SValues
		public double[] SValues { get; set; }

		// property: Colorant
		public Colerant Colorant { get; set; }
		#endregion properties
	}

	public class PhysicalColerantCollection : Dictionary<int, PhysicalColorant> {
		#region methods
		public void Add(Colerant colorant, double minConcentration, double maxConcentration) {
			if (colorant == null) { throw new ArgumentNullException("colorant"); }

			var tmp = new PhysicalColorant(colorant, minConcentration, maxConcentration);
			// Entries are keyed by colorant ID, and a colorant whose ID is already present
			// replaces the earlier entry instead of throwing, unlike the other two collections.
			if (this.ContainsKey(tmp.ID)) { this[tmp.ID] = tmp; }
			else { base.Add(tmp.ID, tmp); }
		}
		
		/// <summary>
		/// Hides the two-argument Add, so a direct call throws ApplicationException; the indexer
		/// and base-typed references still bypass it.
		/// </summary>
		[Obsolete("please use the Add(ProductColorant, double, double) method")]
		public new void Add(int key, PhysicalColorant value) { throw new ApplicationException("this method should not be used"); }
		#endregion methods
	}

	public class PhysicalModelCollection : Dictionary<int, PhysicalModel> {
		#region methods
		public void Add(PhysicalModel physicalModel) {
			if (physicalModel == null) { throw new ArgumentNullException("physicalModel"); }

			// Entries are keyed by BasePaintID; a second model with the same base paint id makes
			// Dictionary.Add throw ArgumentException.
			base.Add(physicalModel.BasePaintID, physicalModel);
		} 
	
		[Obsolete("please use the Add(ProductPhysicalModel, double, double) method")]
		public new void Add(int key, PhysicalModel value) { throw new ApplicationException("this method should not be used"); }
		#endregion methods
	}

}
