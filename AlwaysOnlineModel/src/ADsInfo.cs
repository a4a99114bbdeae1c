/*
 * Holds one advertisement entry as a data contract: the picture's address, the address the picture
 * links to, and a display tag.
 */
using System;
using System.Runtime.Serialization;

namespace AlwaysOnline.Model
{
    [DataContract]
    public class ADsInfo
    {
        [DataMember(Order = 1, Name = "pictureUrl")]
        public String pictureUrl { get; set; }

        [DataMember(Order = 2, Name = "pictureLinkUrl")]
        public String pictureLinkUrl { get; set; }

        [DataMember(Order = 3, Name = "displayTag")]
        public String displayTag { get; set; }

    }
}
