using System.Windows.Forms;

namespace KL_second.View
{
    /// <summary>
    /// ListView that paints through a double buffer, so the once-a-second refresh does not flicker.
    /// </summary>
    public class ListViewNF : ListView
    {
        public ListViewNF()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }
    }
}
