// Stand-in for the CAD host (Grasshopper), not the real one: canvas attributes and fonts. A headless host draws nothing.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
    /// <summary>Layout and drawing of one document object on the canvas.</summary>
    public abstract class GH_Attributes<T> : IGH_Attributes where T : IGH_DocumentObject
    {
        protected GH_Attributes(T owner) { Owner = owner; }

        public T Owner { get; }
        public RectangleF Bounds { get; set; }
        public PointF Pivot { get; set; }
        public bool Selected { get; set; }

        protected virtual void Layout() { }
        public virtual void ExpireLayout() { }
        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) { }

        /// <summary>Draws the wires from the sources; the stand-in canvas has no wire geometry, so nothing is drawn.</summary>
        protected void RenderIncomingWires(GH_Painter painter, IEnumerable<IGH_Param> sources, GH_ParamWireDisplay style) { }
    }

    /// <summary>Fonts of the canvas.</summary>
    public sealed class GH_FontServer
    {
        private static Font s_standard, s_standardItalic;

        public static Font Standard => s_standard ?? (s_standard = new Font(FontFamily.GenericSansSerif, 8f));
        public static Font StandardItalic => s_standardItalic ?? (s_standardItalic = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Italic));
        public static int StringWidth(string text, Font font) => TextRenderer.MeasureText(text, font).Width;
    }
}

namespace Grasshopper.Kernel.Attributes
{
    /// <summary>Default attributes of a component.</summary>
    public class GH_ComponentAttributes : GH_Attributes<GH_Component>
    {
        public GH_ComponentAttributes(GH_Component owner) : base(owner) { }
    }
}
