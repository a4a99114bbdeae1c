/*
 * Data contracts for an offers reply. PreferentialInfo holds the card id, return code, version and
 * a list of DataInfo groups, each pairing a CategoryInfo header with an observable list of items.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace AlwaysOnline.Model
{
    [DataContract]
    public class PreferentialInfo
    {
        /// <summary>
        /// No Order is set on these members, so the data contract serializer writes them in
        /// alphabetical order of name.
        /// </summary>
        [DataMember(Name = "iccid")]
        public string  iccid{get;set;}

         [DataMember(Name = "retcode")]
         public string retcode { get; set; }

          [DataMember(Name = "data")]
          public List<DataInfo> data { get; set; }

           [DataMember(Name = "version")]
          public string version { get; set; }
    }

    [DataContract]
    public class DataInfo
    { 
        [DataMember(Name = "category")]
        public CategoryInfo category { get; set; }

           /// <summary>
           /// ObservableCollection lets a bound WPF list update when items are added or removed
           /// after deserialization.
           /// </summary>
           [DataMember(Name = "items")]
         public ObservableCollection<ItemsInfo> items { get; set; }
    } 

    [DataContract]
    public class CategoryInfo
    {
        [DataMember(Name = "category_icon")]
        public string category_icon { get; set; }

        [DataMember(Name = "category_desc")]
        public string category_desc { get; set; }

        [DataMember(Name = "type")]
        public string type { get; set; }

        [DataMember(Name = "cid")]
        public string cid { get; set; }
    }
}
