using System;
using Emu.Structural.CrossSection;

namespace Emu.Grasshopper
{
	public class GHT_HollowBoxSection : GHT_XSection
	{
		private HollowBox _innerSection = null;

		public int Index { get; set; }

		public double Height { get; set; }

		public double Width { get; set; }

		public double Thickness { get; set; }

		/// <summary>
		/// The properties are always computed from the current Width, Height and Thickness.
		/// </summary>
		public double Area
		{
			get
			{
				return HollowBox.CalculateArea(Width, Height, Thickness);
			}
		}

		public double Ix
		{
			get
			{
				return HollowBox.CalculateIx(Width, Height, Thickness);
			}
		}

		public double Iy
		{
			get
			{
				return HollowBox.CalculateIy(Width, Height, Thickness);
			}
		}

		public double J
		{
			get
			{
				return HollowBox.CalculateJ(Width, Height, Thickness);
			}
		}

		public override string XSecDescription
		{
			get
			{
				if (_innerSection != null)
					return _innerSection.ToString();
				else
					return HollowBox.Description(Height, Width, Thickness);
			}
		}

		public GHT_HollowBoxSection()
		{
		}


		/// <summary>
		/// The engine section is created once and reused on later calls. On reuse its index, text
		/// index, height, width and thickness are updated.
		/// </summary>
		public override XSection ToEmuXSection(GHT_Model model)
		{
			if (_innerSection == null)
			{
				this._innerSection = model.Model.XSectionFactory.CreateHollowBoxSection(Index, Width, Height, Thickness);
				this._innerSection.TextIndex = TextIndex;
			}
			else
			{
				this._innerSection.TextIndex = TextIndex;
				this._innerSection.H = Height;
				this._innerSection.B = Width;
				this._innerSection.Thickness = Thickness;
				this._innerSection.Index = Index;
			}

			return _innerSection;
		}

		/// <summary>
		/// Dropping the cached section makes the next ToEmuXSection call create a new one through
		/// the model's factory.
		/// </summary>
		public override void Clear()
		{
			this._innerSection = null;
		}

		public override string ToString()
		{
			if (_innerSection != null)
				return _innerSection.ToString();
			else
				return HollowBox.Description(Height, Width, Thickness);
		}

	}
}
