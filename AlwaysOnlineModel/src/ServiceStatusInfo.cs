/*
 * Carries a card's service status as a data contract: ICCID, nacid, return code, activation flag,
 * expiration date, remaining data, the current time and card type.
 */
using System.Runtime.Serialization;

namespace AlwaysOnline.Model
{
    [DataContract]
    public class ServiceStatusInfo
    {
        [DataMember(Order = 1, Name = "iccid")]
        public string iccid { get; set; }

        [DataMember(Order = 2, Name = "nacid")]
        public string nacid { get; set; }

        [DataMember(Order = 3, Name = "retcode")]
        public string retcode { get; set; }

        [DataMember(Order = 4, Name = "isActive")]
        public bool isActive { get; set; }

        [DataMember(Order = 5, Name = "expirationDate")]
        public string expirationDate { get; set; }

        /// <summary>
        /// Remaining data, dates and card type stay strings; nothing here converts them to numbers,
        /// dates or the CardType enum.
        /// </summary>
        [DataMember(Order = 6, Name = "dataRemaining")]
        public string dataRemaining { get; set; }

        [DataMember(Order = 7, Name = "now")]
        public string now { get; set; }

        [DataMember(Order = 8, Name = "cardType")]
        public string cardType { get; set; }
    }

  
}
