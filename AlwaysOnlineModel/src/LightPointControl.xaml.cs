/*
 * Marker shown on chart hover; X holds the data point's horizontal position, which the chart's
 * mouse handler compares with the cursor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace AlwaysOnline.Model
{
    /// <summary>
    /// Interaction logic for LightPointControl.xaml
    /// </summary>
    public partial class LightPointControl : UserControl
    {
        public double X = 0;
        public double Y = 0;
        public LightPointControl()
        {
            InitializeComponent();
        }
    }
}
