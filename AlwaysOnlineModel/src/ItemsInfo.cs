/*
 * Describes one displayable item as a data contract: title, subtitle, picture, small icon and
 * button text, the actions tied to the picture and button, a goods id, an end time and a sort
 * order.
 */
using System.Runtime.Serialization;

namespace AlwaysOnline.Model
{
    [DataContract]
    public class ItemsInfo
    {
        /// <summary>
        /// No member sets Order, so DataContractSerializer writes these alphabetically by name
        /// rather than in declaration order.
        /// </summary>
        [DataMember(Name = "button_action_native")]
        public bool button_action_native { get; set; }

        [DataMember(Name = "picture_action_native")]
        public bool picture_action_native { get; set; }

        [DataMember(Name = "description")]
        public string description { get; set; }

        /// <summary>
        /// The end time is kept as a string, and nothing here parses it into a date.
        /// </summary>
        [DataMember(Name = "endtime")]
        public string endtime { get; set; }

        [DataMember(Name = "goods_id")]
        public string goods_id { get; set; }
        
        [DataMember(Name = "title")]
        public string title { get; set; }

        [DataMember(Name = "picture_action")]
        public string picture_action { get; set; }

        [DataMember(Name = "button_action")]
        public string button_action { get; set; }

        [DataMember(Name = "picture")]
        public string picture { get; set; }

        [DataMember(Name = "button")]
        public string button { get; set; }

        [DataMember(Name = "subtitle")]
        public string subtitle { get; set; }

        [DataMember(Name = "small_icon")]
        public string small_icon { get; set; }

        [DataMember(Name = "realm")]
        public string realm { get; set; }

        [DataMember(Name = "cid_sub")]
        public string cid_sub { get; set; }

        /// <summary>
        /// The only numeric member; it stays 0, the int default, when the input does not supply it.
        /// </summary>
        [DataMember(Name = "order")]
        public int order { get; set; }
    }
}
