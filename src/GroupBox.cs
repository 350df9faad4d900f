/*
 * Panel subclass that, after the normal panel painting, draws a one-pixel black border inside its
 * edges.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GPSTracer
{
    class GroupBox : Panel
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle rc = new Rectangle(0, 0, (this.Width - 1), (this.Height - 1));

            e.Graphics.DrawRectangle(Pens.Black, rc);
        }
    }
}
