// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the phone's soft keyboard. A desktop has
// none: it is never shown, so it covers nothing and never changes.
using System;
using System.ComponentModel;
using System.Drawing;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        public event EventHandler EnabledChanged { add { } remove { } }

        public bool Enabled
        {
            get { return false; }
        }

        public Rectangle Bounds
        {
            get { return Rectangle.Empty; }
        }
    }
}
