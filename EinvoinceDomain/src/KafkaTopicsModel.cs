/*
 * Holds per-customer and per-branch messaging settings. Status and IsUseKafka are nullable ints
 * rather than bools, so callers compare numbers and have to treat null as a third case.
 */
namespace Einvoince.Domain
{
    using System;

    public class KafkaTopicsModel
    {
        public int CustomerID { get; set; }
        public int BranchId { get; set; }
        public string TopicIn { get; set; }
        public string TopicOut { get; set; }
        public string IPFilter { get; set; }
        public string KafkaServer { get; set; }
        public string KafkaUser { get; set; }
        public string KafkaPassword { get; set; }
        public string Taxcode { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> IsUseKafka { get; set; }
        public string GroupId { get; set; }

    }
}
