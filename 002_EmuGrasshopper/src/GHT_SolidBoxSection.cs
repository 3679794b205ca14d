/*
 * A Grasshopper-side solid rectangular section made from a width and a height. Area, Ix, Iy and J
 * are computed on demand from the current values through SolidBox's static helpers. ToEmuXSection
 * creates the engine SolidBox on the first call and caches it. Later calls push Index, TextIndex,
 * height and width into the cached instance, and Clear drops the cache so the next call creates a
 * fresh one.
 */
using System;
using Emu.Structural.CrossSection;

namespace Emu.Grasshopper
{
	public class GHT_SolidBoxSection : GHT_XSection
	{
		SolidBox _innerSection = null;

		public int Index { get; set; }

		public double Height { get; set; }

		public double Width { get; set; }

		/// <summary>
		/// The property values always come from the current Width and Height, also after
		/// conversion.
		/// </summary>
		public double Area
		{
			get
			{
				return SolidBox.CalculateArea(Width, Height);
			}
		}

		public double Ix
		{
			get
			{
				return SolidBox.CalculateIx(Width, Height);
			}
		}

		public double Iy
		{
			get
			{
				return SolidBox.CalculateIy(Width, Height);
			}
		}

		public double J
		{
			get
			{
				return SolidBox.CalculateJ(Width, Height);
			}
		}

		public override string XSecDescription
		{
			get
			{
				if (_innerSection != null)
					return _innerSection.ToString();
				else
					return SolidBox.Description(Width, Height);
			}
		}

		public GHT_SolidBoxSection()
		{
		}


		public override XSection ToEmuXSection(GHT_Model model)
		{
			if (_innerSection == null)
			{
				// The text index is passed straight to the factory here, so it is not assigned
				// separately after creation.
				this._innerSection = model.Model.XSectionFactory.CreateSolidBoxSection(Index, Width, Height, TextIndex);

			}
			else
			{
				_innerSection.TextIndex = TextIndex;
				_innerSection.Index = Index;
				this._innerSection.H = Height;
				this._innerSection.B = Width;
			}

			return _innerSection;
		}

		public override void Clear()
		{
			this._innerSection = null;
		}
	}
}
