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
		/// Until ToEmuXSection has run, the properties are computed from Width, Height and
		/// Thickness. After it has run, they come from the engine section.
		/// </summary>
		public double Area
		{
			get
			{
				if (_innerSection == null)
					return HollowBox.CalculateArea(Width, Height, Thickness);
				else
					return _innerSection.A;
			}
		}

		public double Ix
		{
			get
			{
				if (_innerSection == null)
					return HollowBox.CalculateIx(Width, Height, Thickness);
				else
					return _innerSection.Ix;
			}
		}

		public double Iy
		{
			get
			{
				if (_innerSection == null)
					return HollowBox.CalculateIy(Width, Height, Thickness);
				else
					return _innerSection.Iy;
			}
		}

		public double J
		{
			get
			{
				if (_innerSection == null)
					return HollowBox.CalculateJ(Width, Height, Thickness);
				else
					return _innerSection.J;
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
		/// The engine section is created once and reused on later calls. On reuse only the text
		/// index, height and width are updated, and Thickness and Index keep the values they had
		/// when the section was created.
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
