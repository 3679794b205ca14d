using System;
using Emu.Structural.CrossSection;

namespace Emu.Grasshopper
{
	public class GHT_GenericXSection : GHT_XSection
	{
		GenericSection _innerSection = null;

		public int Index { get; set; }

		public double A { get; set; }

		public double Ix { get; set; }

		public double Iy { get; set; }

		public double J { get; set; }

		public override string XSecDescription
		{
			get
			{
				if (_innerSection != null)
					return _innerSection.ToString();
				else
					return GenericSection.Description(A);
			}
		}

		public GHT_GenericXSection()
		{
		}


		/// <summary>
		/// The engine section is created on the first call. Later calls push the current Index and
		/// the A, Ix, Iy and J values into the cached instance.
		/// </summary>
		public override XSection ToEmuXSection(GHT_Model model)
		{
			if (_innerSection == null)
				this._innerSection = model.Model.XSectionFactory.CreateGenericXSection(Index, A, Ix, Iy, J);
			else
			{
				this._innerSection.Index = Index;
				this._innerSection.SetProperties(A, Ix, Iy, J);
			}
			// As for the other sections, the text id reaches the engine section so elements can refer to it.
			this._innerSection.TextIndex = TextIndex;


			return _innerSection;
		}

		public override void Clear()
		{
			this._innerSection = null;
		}
	}
}
