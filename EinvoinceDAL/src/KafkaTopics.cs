/*
 * Holds Kafka server, credential and topic strings alongside CustomerID, BranchId, Taxcode, an
 * IPFilter string and GroupId.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class KafkaTopics
    {
        public int CustomerID { get; set; }
        public int BranchId { get; set; }
        public string KafkaServer { get; set; }
        public string KafkaUser { get; set; }
        public string KafkaPassword { get; set; }
        public string TopicIn { get; set; }
        public string TopicOut { get; set; }
        public string Taxcode { get; set; }
        public string IPFilter { get; set; }
        /// <summary>
        /// Status and IsUseKafka are nullable ints, so null is distinct from 0.
        /// </summary>
        public Nullable<int> Status { get; set; }
        public Nullable<int> IsUseKafka { get; set; }
        public string GroupId { get; set; }
    }
}
