using JaltaVan.Mix2WinNext.Entities.Dispense;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	/// <summary>
	/// A colorant dispensed in a delivery; the name and shots of the <see cref="DispenseColorant"/> are stored as colorant name and amount.
	/// </summary>
	public class DeliveredColorant : DispenseColorant
	{
		/// <summary>
		/// Leaves every value at its default.
		/// </summary>
		public DeliveredColorant()
		{
		}

		/// <summary>
		/// DeliveryId and ColorantPrice are not taken from the source colorant; they stay zero.
		/// </summary>
		public DeliveredColorant(DispenseColorant dispenseColorant)
			: base(dispenseColorant)
		{
		}

		public int DeliveryId { get; set; }
		public string ColorantName { get; set; }
		public double ColorantAmount { get; set; }
		/// <summary>
		/// Has no counterpart among the overridden base members.
		/// </summary>
		public double ColorantPrice { get; set; }
		public virtual Delivery Delivery { get; set; }

		public override string Name
		{
			get { return ColorantName; }
			set { ColorantName = value; }
		}

		public override double Shots
		{
			get { return ColorantAmount; }
			set { ColorantAmount = value; }
		}
	}
}
