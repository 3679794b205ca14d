using System;

using Emu.Structural.CrossSection;

namespace Emu.Grasshopper
{
	public class GHT_CircularXSection : GHT_XSection
	{
		CircularHollowSection _innerSection = null;

		public int Index { get; set; }

		public double OuterRadius { get; set; }

		public double Thickness { get; set; }

		/// <summary>
		/// This overload sets only TextIndex, so Index keeps its default of 0.
		/// </summary>
		public GHT_CircularXSection(string index, double oRad, double thickness)
		{
			this.TextIndex = index;
			this.OuterRadius = oRad;
			this.Thickness = thickness;
		}

		public GHT_CircularXSection(int index, double oRad, double thickness)
		{
			this.Index = index;
			this.OuterRadius = oRad;
			this.Thickness = thickness;
		}


		public GHT_CircularXSection(CircularHollowSection sec)
		{
			_innerSection = sec;
			Index = sec.Index;
			OuterRadius = sec.RadiusOuter;
			// The thickness is derived from the two radii, for example outer 0.1 and inner 0.09
			// give 0.01.
			Thickness = sec.RadiusOuter - sec.RadiusInner;
		}

		public double A
		{
			get { return CircularHollowSection.CalculateAreaBasedThickness(OuterRadius, Thickness); }
		}

		public double I
		{
			// The inner radius is derived as OuterRadius - Thickness, so a thickness equal to the
			// radius gives a solid section.
			get { return CircularHollowSection.CalculateI(OuterRadius, OuterRadius - Thickness); }
		}


		public override string XSecDescription
		{
			get
			{
				if (_innerSection != null)
					return _innerSection.ToString();
				else
					return CircularHollowSection.Description(OuterRadius, Thickness);
			}
		}

		/// <summary>
		/// The first call creates the section through the model's factory. Later calls overwrite
		/// the cached instance's fields, setting the inner radius to OuterRadius - Thickness. After
		/// Clear, the next call creates a new instance.
		/// </summary>
		public override XSection ToEmuXSection(GHT_Model model)
		{
			if (_innerSection == null)
			{
				this._innerSection = model.Model.XSectionFactory.CreateCircularXSection(Index, OuterRadius, Thickness);
				this._innerSection.TextIndex = TextIndex;
			}
			else
			{
				this._innerSection.TextIndex = TextIndex;
				this._innerSection.Index = Index;
				this._innerSection.RadiusOuter = OuterRadius;
				this._innerSection.RadiusInner = OuterRadius - Thickness;
			}

			return _innerSection;
		}

		public override void Clear()
		{
			this._innerSection = null;
		}


	}
}
