// Stand-in for the CAD host (Grasshopper), not the real one: the canvas types used by custom attributes.
using System;
using System.Drawing;

namespace Grasshopper.GUI.Canvas
{
    /// <summary>Drawing pass of the canvas.</summary>
    public enum GH_CanvasChannel { Wires, Objects }

    /// <summary>Colour scheme of a capsule.</summary>
    public enum GH_Palette { Normal, Warning, Error }

    /// <summary>Draws wires on the canvas.</summary>
    public class GH_Painter { }

    /// <summary>The canvas documents are drawn on.</summary>
    public class GH_Canvas
    {
        public GH_Painter Painter { get; } = new GH_Painter();
    }

    /// <summary>Box drawn around an object, filled with the colour of its palette.</summary>
    public class GH_Capsule : IDisposable
    {
        private readonly RectangleF m_box;
        private readonly GH_Palette m_palette;

        private GH_Capsule(RectangleF box, GH_Palette palette) { m_box = box; m_palette = palette; }

        public static GH_Capsule CreateCapsule(RectangleF box, GH_Palette palette) => new GH_Capsule(box, palette);

        public void Render(Graphics g, bool selected, bool locked, bool hidden)
        {
            var fill = m_palette == GH_Palette.Error ? Color.Red : m_palette == GH_Palette.Warning ? Color.Orange : Color.LightGray;
            using (var brush = new SolidBrush(locked ? Color.DarkGray : fill)) g.FillRectangle(brush, m_box);
            g.DrawRectangle(selected ? Pens.Green : Pens.Black, m_box.X, m_box.Y, m_box.Width, m_box.Height);
        }

        public void Dispose() { }
    }
}
