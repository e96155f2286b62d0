/*
 * Table layout panel with DoubleBuffered enabled, so redraws paint off-screen and flicker less.
 */
using System.Windows.Forms;

namespace GallaNo_2_Trainer {
    public sealed class DoubleBufferedTableLayoutPanel : TableLayoutPanel {
        public DoubleBufferedTableLayoutPanel() {
            DoubleBuffered = true;
        }
    }
}
