/*
 * Code-behind for a user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace AlwaysOnline.Control
{
    /// <summary>
    /// 加载中的旋转动画
    /// </summary>
    public partial class LoadAnimation : UserControl
    {
        public LoadAnimation()
        {
            InitializeComponent();
        }
    }
}
