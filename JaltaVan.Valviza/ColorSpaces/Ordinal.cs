/*
 * Abstract base that exposes every color type's components as one typed array through Ordinals.
 */
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
	public abstract class Ordinal<TOrdinalType> : IOrdinal<TOrdinalType>
	{
		protected Ordinal() { }

		public abstract TOrdinalType[] Ordinals { get; set; }
	}
}
