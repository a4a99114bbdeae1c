/*
 * Base for view models. RaisePropertyChanged copies the handler first, so an unsubscribe between
 * the check and the call cannot make it null.
 */
using System.ComponentModel;

namespace AlwaysOnline.ViewModel
{
    /// <summary>
    /// 视图模型基类，属性变化时通知界面
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
