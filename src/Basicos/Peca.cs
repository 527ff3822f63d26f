/*
 * A serializable piece that pairs a sprite with a Tipo and a Familia. Unity serializes the three
 * private fields marked SerializeField, and the public properties give plain read and write access
 * to them.
 */
using System;
using UnityEngine;

namespace Basicos
{
		[Serializable]
		public class Peca: IPeca
		{
				[SerializeField] private Sprite _sprite;
				[SerializeField] private Tipo _tipo;
				[SerializeField] private Familia _familia;

				public Peca(Sprite sprite, Tipo tipo, Familia familia)
				{
						this.sprite = sprite;
						this.tipo = tipo;
						this.familia = familia;
				}

				/// <summary>
				/// Leaves all three fields at their defaults, so the properties can be filled in
				/// later.
				/// </summary>
				public Peca()
				{
				}

				public Sprite sprite
				{
						get { return _sprite; }
						set { _sprite = value; }
				}

				public Tipo tipo
				{
						get { return _tipo; }
						set { _tipo = value; }
				}

				public Familia familia
				{
						get { return _familia; }
						set { _familia = value; }
				}

				public override string ToString()
				{
						// GetHashCode is not overridden here, so the printed number identifies the
						// instance rather than its field values.
						return string.Format("Peça: {0} Tipo: {1} Familia {2} ", GetHashCode(), tipo, familia);
				}
		}
}
