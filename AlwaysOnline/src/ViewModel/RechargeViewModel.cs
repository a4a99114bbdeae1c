/*
 * Exposes the recharge goods list through one shared, lazily created instance; GoodList stores
 * nothing and asks RechargeManage.GetGoodInfo again on every read.
 */
using AlwaysOnline.Model;
using System.Collections.ObjectModel;
using AlwaysOnline.Manage;

namespace AlwaysOnline.ViewModel
{
   public class RechargeViewModel:ViewModelBase
    {
       public ObservableCollection<GoodInfo> GoodList
       {
           get
           {
               return RechargeManage.GetGoodInfo();
           }
       }
       public RechargeViewModel()
       {

       }

       private static RechargeViewModel _instance = null;
       /// <summary>
       /// The first read constructs the instance, and later reads return that same object.
       /// </summary>
       public static RechargeViewModel Instance
       {
           get
           {
               if (_instance == null)
               {
                   _instance = new RechargeViewModel();
               }
               return _instance;
           }
       }
    }
}
