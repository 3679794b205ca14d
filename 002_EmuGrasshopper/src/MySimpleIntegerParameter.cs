/*
 * An integer parameter that shows the median and mean of its current values on its canvas capsule.
 * Its volatile data is flattened and sorted afresh on each read of a statistic. A custom
 * attributes class sizes the capsule to the nickname and draws the nickname followed by the two
 * statistic lines. Both statistics read "no data" when the parameter holds no values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using GH_IO;
using GH_IO.Serialization;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Emu.Grasshopper
{
    public class MySimpleIntegerParameter : GH_Param<GH_Integer>
    {


        public MySimpleIntegerParameter() : base(new GH_InstanceDescription("Integer with stats", "Int(stats)", "Integer with basic statistics", "Emu", "Misc"))
        {
        }        

        public override Guid ComponentGuid
        {
            get { return new Guid("{3471bd7c-2262-43b0-8c57-46f8780749e2}"); }
        }

        /// <summary>
        /// Installs the custom attributes, so layout and drawing use the statistics capsule instead
        /// of the standard parameter look.
        /// </summary>
        public override void CreateAttributes()
        {
            m_attributes = new MySimpleIntegerParameterAttributes(this);
        }

        /// <summary>
        /// The integers the parameter holds, in ascending order.
        /// </summary>
        private List<int> SortedValues
        {
            get
            {
                // Flattens every branch of the volatile data into one list of plain ints sorted
                // ascending; it is rebuilt on every access, so each statistic reads the current
                // data.
                return VolatileData.AllData(true).Cast<GH_Integer>().Select(i => i.Value).OrderBy(i => i).ToList();
            }
        }

        public string MedianValue
        {
            get
            {
                var values = SortedValues;
                if (values.Count == 0) return "no data";
                // Averages the two middle elements, which are the same element for an odd count.
                // Example: [1, 3, 5] uses index 1 twice and gives 3, while [1, 3, 5, 7] uses
                // indices 1 and 2 and gives (3 + 5) / 2.0 = 4.
                return ((values[(values.Count - 1) / 2] + values[values.Count / 2]) / 2.0).ToString();
            }
        }

        public string MeanValue
        {
            get
            {
                var values = SortedValues;
                if (values.Count == 0) return "no data";
                // The value is already formatted to two decimals here, so the result is text such
                // as "2.50".
                return values.Average().ToString("0.00");
            }
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden;
            }
        }

    }    

    public class MySimpleIntegerParameterAttributes : GH_Attributes<MySimpleIntegerParameter>
    {
        public MySimpleIntegerParameterAttributes(MySimpleIntegerParameter owner)
            : base(owner)
        {
        }

        protected override void Layout()
        {
            int widthText = GH_FontServer.StringWidth(Owner.NickName, GH_FontServer.Standard);

            // Adds 10 pixels of padding to the nickname width with a floor of 80; a 50-pixel name
            // gives 80 and a 100-pixel name gives 110.
            widthText = Math.Max(widthText + 10, 80);
                        
            // Sixty pixels fits three 20-pixel text rows: nickname, median and mean.
            int capsuleHeight = 60;

            // Set the bounds of the component
            this.Bounds = new RectangleF(Pivot, new SizeF(widthText, capsuleHeight));
        }

        public override void ExpireLayout()
        {
            base.ExpireLayout();
        }        

        // Drawing        
        protected override void Render(GH_Canvas canvas, System.Drawing.Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel == GH_CanvasChannel.Wires)
            {
                this.RenderIncomingWires(canvas.Painter, Owner.Sources, Owner.WireDisplay);
            }
            else if (channel == GH_CanvasChannel.Objects)
            {
                GH_Palette pal = GH_Palette.Normal;
                // The capsule colour follows the owner's runtime message level; any level other
                // than warning or error keeps the normal palette.
                switch (Owner.RuntimeMessageLevel)
                {
                    case GH_RuntimeMessageLevel.Warning:
                        pal = GH_Palette.Warning;
                        break;
                    case GH_RuntimeMessageLevel.Error:
                        pal = GH_Palette.Error;
                        break;
                }

                GH_Capsule gH_Capsule = GH_Capsule.CreateCapsule(Bounds, pal);
                gH_Capsule.Render(graphics, Selected, Owner.Locked, true);
                gH_Capsule.Dispose();

                StringFormat stringFormat = new StringFormat();

                // Set the text to be centered                
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Trimming = StringTrimming.EllipsisCharacter;

                RectangleF textBounds = this.Bounds;
                
                // The text band is one 20-pixel row. It moves down 20 pixels for each statistic
                // line, and for those lines it is inset 5 pixels on each side.
                textBounds.Height = 20;

                // Draw main text
                graphics.DrawString(Owner.NickName, GH_FontServer.Standard, Brushes.Black, textBounds, stringFormat);

                // Write stats.
                stringFormat.Alignment = StringAlignment.Near;
                textBounds.Inflate(-5f,0f);

                // Draw the mean and median
                textBounds.Y += 20;
                graphics.DrawString("Median: " + Owner.MedianValue, GH_FontServer.StandardItalic, Brushes.Black, textBounds, stringFormat);

                textBounds.Y += 20;
                graphics.DrawString(string.Format("Mean: {0:0.00}", Owner.MeanValue), GH_FontServer.StandardItalic, Brushes.Black, textBounds, stringFormat);

                stringFormat.Dispose();
            }
        }
    }
}
