/*
 * Holds the scale port name, which defaults to "NONE", behind the same checked-setter pattern as
 * the other parameter classes, plus an Update that copies it from another instance.
 */
namespace JaltaVan.VALTETIA.Acropolis.Parameters {
	public class ScalesParameters : AcropolisParametersBase {

		#region constructors

		public ScalesParameters() : base(false) { }

		internal ScalesParameters(bool isInternal) : base(isInternal) { }

		#endregion constructors

		#region properties

		private string _scalePortName="NONE";
		public string ScalePortName {
			get { return _scalePortName; }
			set { if (CheckStringNotEmpty("ScalePortName", _scalePortName, value)) {
				_scalePortName = value;
			} }
		}

		#endregion properties


		#region methods
		/// <summary>
		/// Goes through the setter, so the copied name passes CheckStringNotEmpty; a null argument
		/// throws NullReferenceException.
		/// </summary>
		public void Update(ScalesParameters newScalesParameters) {
			ScalePortName = newScalesParameters.ScalePortName;
		}
		#endregion methods

	}
}
