/*
 * Pairs a result code with a list of ADsInfo advertisement entries.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace AlwaysOnline.Model
{
    [DataContract]
    public class ProductADsInfo
    {
        /// <summary>
        /// Serialized under the key resulCode, not retCode.
        /// </summary>
        [DataMember(Order = 1, Name = "resulCode")]
        public String retCode { get; set; }

        [DataMember(Name = "productAds")]
        public ObservableCollection<ADsInfo> productAds { get; set; }

        
    }
}
